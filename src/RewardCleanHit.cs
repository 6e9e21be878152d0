/*
 * A rune reward given when the dungeon had at least one fever; its count is the fever count plus a
 * random offset. The rune color is the one the user holds least of, chosen on the first GetReward
 * or GetTextData call and then kept.
 */
using UnityEngine;
using ga;

public class RewardCleanHit : RewardBase {

	//----------------------------------------------
	// 内部変数.
	private int		m_offsetNum;
	private bool	m_bSetup;

	// コンストラクタ.
	public RewardCleanHit()
	{
	}

	public override void Init()
	{
		// Casting a value from 1000 to 3000 to int and dividing by 1000 gives 1 or 2, and 3 only
		// if the range's top value itself is returned.
		m_offsetNum = (int)Random.Range( 1000F, 3000F ) / 1000;
	}

	public override bool IsPresent()
	{
		// フィーバーがなければ必要なし.
		if( SingletonMono<GameManager>.instance.DungeonDataInfo.FeverNum > 0	)
		{
			return true;
		}
		return false;
	}

	public override RewardData.Param GetReward()
	{
		// 必要な手間は全て自身で行う.
		SetupInner();

		m_rewardData.m_num = GetPresentNum();

		return m_rewardData;
	}

	public override DialogWindow.TextData GetTextData()
	{
		// 必要な手間は全て自身で行う.
		SetupInner();

		DialogWindow.TextData	 inputData	= new DialogWindow.TextData();

		// 所持数が一番少ないルーンカラーの名前を得る.
		ItemData.Param	itemData	= SingletonMono<ItemDataManager>.instance.GetItemData( m_rewardData.m_itemId );

		inputData				= new DialogWindow.TextData();
		inputData.ObjName 		= "Txt";
		TextDataManager		textMgr   = SingletonMono<TextDataManager>.instance;
		inputData.Text			= string.Format( textMgr.GetTextData( "d_2100" ).m_text, itemData.m_name, GetPresentNum());

		return inputData;
	}

	private int	GetPresentNum()
	{
		return SingletonMono<GameManager>.instance.DungeonDataInfo.FeverNum + m_offsetNum;
	}

	private void SetupInner()
	{
		if( m_bSetup ) return;

		UserData userData = SingletonMono<GameManager>.instance.UserData;

		RewardData.Param	param = null;

		int	index = 0;
		// The strict comparison keeps the lowest index on ties: holdings of 5, 2, 2, 7 pick index
		// 1.
		int existNum = 999; // 初期値は十分大きい値を仮に入れておく.
		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i )
		{
			int temp = userData.RuneDataArray [i].ItemInfo.HaveNum;
			if( temp < existNum)
			{
				index = i;
				existNum = temp;
			}
		}

		param = new RewardData.Param();
		param.m_itemId = AppDefine.ITEM_ID_RUNE_COLOR_RED + index;
		param.m_num    = 0;

		// The offset is drawn again here, so the count shown and granted uses this value, not the
		// one from Init.
		m_offsetNum = (int)Random.Range( 1000F, 3000F ) / 1000;

		m_rewardData = param;

		m_bSetup = true;
	}
}
