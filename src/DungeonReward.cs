/*
 * Shows end-of-dungeon rewards one dialog at a time and grants them. Initialize registers two
 * reward kinds in a fixed order. CalcRewardNum counts the present ones and stores the count that
 * ends the sequence, so it must run before the dialogs are confirmed. RewardStart then collects
 * the present rewards and opens the first dialog. Each click on the dialog advances to the next
 * reward until the count is reached. ReflectReward adds the items and currencies to the user's
 * item list, separately from the dialogs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ga;


/// <summary>
/// ダンジョンリザルトクラス.
/// </summary>
public class DungeonReward
{
	//----------------------------------------------
	// 内部変数.
	private UpdateState					m_updateState;

	private bool							m_isReward;
	/// <summary>
	/// Set only by CalcRewardNum; while it is 0, the first confirmation ends the sequence.
	/// </summary>
	private int							m_rewardNum;
	private int							m_rewardIndex;
	private RewardBase						m_reward;			/// このクラスでは解放しない.
	private List<RewardBase>				m_rewardList = new List<RewardBase>();
	/// <summary>
	/// Present rewards in display order, rebuilt on each RewardStart.
	/// </summary>
	private List<RewardBase>				m_rewardWorkList = new List<RewardBase>();

	//----------------------------------------------
	// メンバ関数

	delegate void UpdateState();

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public DungeonReward()
	{
	}

	/// <summary>
	/// ダンジョンのリザルトデータをロードから生成
	/// </summary>
	public void Initialize()
	{
		Debug.Log("DungeonReward::DungeonReward()");

		RewardBase reward = null;

		reward = new RewardFirstClear();
		reward.Init();
		m_rewardList.Add(reward);

		reward = new RewardCleanHit();
		reward.Init();
		m_rewardList.Add(reward);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		if( m_updateState == null ) return;

		m_updateState();
	}

	/// <summary>
	/// 報酬を開始.
	/// </summary>
	public void RewardStart()
	{
		m_rewardIndex	= 0;
		m_rewardWorkList.Clear();
		foreach (RewardBase reward in m_rewardList)
		{
			if(reward.IsPresent())
			{
				m_rewardWorkList.Add(reward);
			}
		}
		RewardNext( m_rewardIndex );
	}

	/// <summary>
	/// 報酬を渡す.
	/// </summary>
	public void RewardNext( int i_index=0 )
	{
		m_updateState				= new UpdateState( UpdateSetup );
		m_isReward				    = true;
		// The index must fall inside the work list, so at least one reward must be present when
		// RewardStart runs.
		m_reward					= m_rewardWorkList[i_index];

		// The setup state runs at once, so the dialog opens within this call and the next Update
		// already checks for a click.
		m_updateState();
	}

	/// <summary>
	/// 報酬を終了.
	/// </summary>
	public void RewardEnd()
	{
	}

	/// <summary>
	/// 報酬中かどうか.
	/// </summary>
	/// <returns>報酬中なら[true].でなければ[false]</returns>
	public bool IsReward()
	{
		return m_isReward;
	}

	void UpdateSetup()
	{
		DialogWindow.TextData		inputData	= m_reward.GetTextData();
		List<DialogWindow.TextData> textData	= new List<DialogWindow.TextData>();
		textData.Add( inputData );
		DialogWindowUtil.OpenWindow( DialogWindowManager.eType.S_OK, textData, 0, "se_002B", "se_003" );
		m_updateState							= new UpdateState( UpdateConfirm );
	}

	void UpdateConfirm()
	{
		DialogWindowManager.eButton		id = DialogWindowUtil.ClickWindow();
		if( id != DialogWindowManager.eButton.INVALID )
		{
			// ウィンドウの操作をさせない.
			DialogWindowUtil.SetReactionButtonWindow( false );

			++m_rewardIndex;
			// Example: with two present rewards, the first click moves to index 1 and opens the
			// second dialog, and the second click reaches 2 and ends the sequence.
			if( m_rewardIndex >= m_rewardNum )
			{
				m_isReward	= false;
				m_updateState			= new UpdateState( UpdateEnd );
			}
			else
			{
				RewardNext( m_rewardIndex );
			}
		}
	}

	void UpdateEnd()
	{
		// The end state stays set, so the window close is requested on every later Update.
		DialogWindowUtil.CloseWindow();
	}

	/// <summary>
	/// 報告数を計算する
	/// </summary>
	/// <returns>報酬数</returns>
	public int	CalcRewardNum()
	{
		int		num = 0;
		foreach (RewardBase reward in m_rewardList)
		{
			if(reward.IsPresent())
			{
				++num;
			}
		}
		m_rewardNum = num;
		return num;
	}

	/// <summary>
	/// 報酬を反映させる.
	/// </summary>
	public void ReflectReward()
	{
		UserData userData = SingletonMono<GameManager>.instance.UserData;

		foreach (RewardBase reward in m_rewardList)
		{
			if( !reward.IsPresent()) continue;

			RewardData.Param	param = reward.GetReward();

			// アイテム追加.
			if( param.m_itemId != 0 && param.m_num > 0 )
			{
				// An entry with item id 0 or a count of 0 grants no item. Each currency is added
				// as an item with its own id, but only when its amount is positive.
				userData.AddItem( userData.ItemList, param.m_itemId, param.m_num, true );
			}
			// 仮想通貨追加.
			if( param.m_virtualMoney > 0 )
			{
				userData.AddItem( userData.ItemList, AppDefine.ITEM_ID_VIRTUAL_MONEY, param.m_virtualMoney, true );
			}
			// ゲームマネー追加.
			if( param.m_gameMoney > 0 )
			{
				userData.AddItem( userData.ItemList, AppDefine.ITEM_ID_GAME_MONEY, param.m_gameMoney, true );
			}
		}
	}
}
