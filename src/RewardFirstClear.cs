/*
 * Supplies the current dungeon's first-clear reward. IsPresent decides whether the reward applies,
 * based on the stored clear count and the reward contents. GetTextData loads the reward from the
 * dungeon table on first use and builds the dialog text from it, and GetReward returns whatever
 * SetupInner stored.
 */
using UnityEngine;

/// <summary>
/// 報酬 初回クリア
/// </summary>
public class RewardFirstClear : RewardBase
{
	/// <summary>
	/// Makes SetupInner run its table lookup only once per instance.
	/// </summary>
	private bool m_bSetup;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RewardFirstClear()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
	}

	/// <summary>
	/// 内部で使用するデータを作成
	/// </summary>
	void SetupInner()
	{
		if( m_bSetup )
		{
			return;
		}
		m_bSetup = true;

		//------------------------
		// データ作成
		//------------------------
		int dungeonId = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.DungeonId;
		DungeonData.Param dungeonData = ga.SingletonMono<DungeonDataManager>.instance.GetDungeonData( dungeonId );

		RewardData.Param rewardData = null;
		if( dungeonData != null )
		{
			// The reward stays null when the dungeon id has no table entry.
			rewardData = dungeonData.m_firstReward;
		}

		m_rewardData = rewardData;
	}

	/// <summary>
	/// 報酬の存在判定
	/// </summary>
	/// <returns>true:あり false:なし</returns>
	public override bool IsPresent()
	{
		//------------------------
		// ユーザーのクリア数を取得
		//------------------------
		int dungeonId = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.DungeonId;
		// Clear data is indexed from zero while dungeon ids start at one. The +1 counts the clear
		// being processed: a stored 0 gives 1 (first clear, keep checking), and a stored 2 gives 3
		// (return false).
		int clearDataId = dungeonId - 1;
		int clearCount = ga.SingletonMono<GameManager>.instance.DungeonClearData[clearDataId].ClearCount + 1;	// +1はクリアした際のクリア回数

		// 初回クリアでないか
		if( clearCount > 1 )
		{
			return false;
		}

		//---------------------
		// 中身のチェック
		//---------------------
		DungeonData.Param dungeonData = ga.SingletonMono<DungeonDataManager>.instance.GetDungeonData( dungeonId );
		// A reward with no item, no item count, no virtual money and no game money counts as
		// absent.
		if(		dungeonData.m_firstReward.m_itemId			== 0
			&&	m_rewardData.m_num							<= 0
			&&	dungeonData.m_firstReward.m_virtualMoney	== 0
			&&	dungeonData.m_firstReward.m_gameMoney		== 0 )
		{
			return false;
		}
			

		return true;
	}

	/// <summary>
	/// 報酬取得
	/// </summary>
	/// <returns>報酬パラメータ</returns>
	public override RewardData.Param GetReward()
	{
		return m_rewardData;
	}

	/// <summary>
	/// テキストデータ取得
	/// </summary>
	public override DialogWindow.TextData GetTextData()
	{
		SetupInner();

		DialogWindow.TextData out_data = new DialogWindow.TextData();

		ItemData.Param itemParam = ga.SingletonMono<ItemDataManager>.instance.GetItemData( m_rewardData.m_itemId );

		//------------------------
		// テキスト作成
		//------------------------
		out_data = new DialogWindow.TextData();
		out_data.ObjName	= "Txt";

		TextDataManager textManager = ga.SingletonMono<TextDataManager>.instance;

		bool isFlagBrk = false;	//	改行フラグ

		// Layout is the header, a blank line, each non-empty part on its own line, then the
		// footer. For example, with only an item and game money: header, blank line, item line,
		// game money line, footer.
		out_data.Text  = string.Format( textManager.GetTextData("d_2000").m_text );
		out_data.Text += "\n\n";

		//	初クリア報酬アイテム分
		if( 	m_rewardData.m_itemId != 0		//アイテムIDが0（指定なし）でない
			&&	m_rewardData.m_num    >  0	)	//アイテム数が0より大きい
		{
			out_data.Text += string.Format( textManager.GetTextData("d_2001").m_text, itemParam.m_name, m_rewardData.m_num );
			isFlagBrk = true;
		}

		//	セージュ金分
		if( m_rewardData.m_virtualMoney > 0 )
		{
			// A line break goes before a part only when an earlier part was written, so the first
			// part starts straight after the blank line.
			if( isFlagBrk )
			{
				out_data.Text += "\n"; //	改行
			}
			out_data.Text += string.Format( textManager.GetTextData("d_2002").m_text, m_rewardData.m_virtualMoney );
			isFlagBrk = true;
		}
		//	ゲーム内通貨
		if( m_rewardData.m_gameMoney > 0 )
		{
			if( isFlagBrk )
			{
				out_data.Text += "\n"; //	改行
			}
			out_data.Text += string.Format( textManager.GetTextData("d_2003").m_text, m_rewardData.m_gameMoney );
		}
		out_data.Text += string.Format( "\n" + textManager.GetTextData("d_2004").m_text );

		return out_data;
	}
}
