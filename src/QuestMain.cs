/*
 * Runs the quest screens as setup and update pairs passed to the parent: first a category list,
 * then a quest list, then a detail window or, for quests with the reward flag, a reward
 * confirmation that can open the reward dialog. Update handlers store the chosen row in
 * m_questCategoryItem or m_questItem before switching, and the next setup reads it. Going back
 * from a window uses the Keep setups, which reset only buttons and touch state and leave the open
 * list as it is. The reward step grants the item, marks the quest ended and rebuilds the quest
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

public class QuestMain
{
	//　データ.
	private QuestItemData m_questItem = null;
	/// <summary>
	/// Set in UpdateQuestCategorySelect. SetupQuestSelect and SetupQuestReward read its Category,
	/// so it must be set before the quest list opens.
	/// </summary>
	private QuestCategoryItemData m_questCategoryItem = null;
	private HomeMain m_parent;
	private UiHome	m_uiHome;
	/// <summary>
	/// Built in Init with four entries; afterwards only their RecieveReward flags change.
	/// </summary>
	private List<QuestCategoryItemData>	m_questCategoryItemList = new List<QuestCategoryItemData>();
	/// <summary>
	/// Rebuilt by CreateQuestList each time SetupQuestSelect runs; the row callbacks index it by
	/// item or position index.
	/// </summary>
	private List<QuestItemData>	m_questItemList = new List<QuestItemData>();

	// リスト項目の設定.
	private void	SetupQuestCategoryListItem( Transform i_item, int i_itemIndex )
	{
		// Initial setup indexes by the item index, while the update callback indexes by the
		// position index that the list passes in.
		QuestCategoryItemData data = m_questCategoryItemList[i_itemIndex];
		m_uiHome.SetupQuestCategoryListItem( i_item.gameObject, data, m_uiHome.HomeButton.GetRedMarkAnimTime() );
	}

	private void	UpdateQuestCategoryListItem( Transform i_item, int i_itemIndex, int i_positionIndex )
	{
		QuestCategoryItemData data = m_questCategoryItemList[i_positionIndex];
		m_uiHome.UpdateQuestCategoryListItem( i_item.gameObject, data, m_uiHome.HomeButton.GetRedMarkAnimTime() );
	}

	private void	SetupQuestListItem( Transform i_item, int i_itemIndex )
	{
		QuestItemData data = m_questItemList[i_itemIndex];
		data.PositionIndex = i_itemIndex;
		m_uiHome.SetupQuestListItem( i_item.gameObject, data );
	}

	private void	UpdateQuestListItem( Transform i_item, int i_itemIndex, int i_positionIndex )
	{
		QuestItemData data = m_questItemList[i_positionIndex];
		// PositionIndex is refreshed on every update, so the data records the slot it is currently
		// shown in.
		data.PositionIndex = i_positionIndex;
		m_uiHome.UpdateQuestListItem( i_item.gameObject, data );
	}

	//　公開メッソド。.
    public void Init( HomeMain i_parent )
	{
		m_parent = i_parent;
		m_uiHome = m_parent.UiHome;

		TextDataManager tdm = TextDataManager.instance;
		// nameList and categoryList are parallel arrays: entry i pairs text h_0001..h_0004 with
		// the dungeon, monster, item and other categories. The loop walks nameList, so both arrays
		// must keep the same length and order.
		string[] nameList = new string[]
		{
			tdm.GetTextData("h_0001").m_text,
			tdm.GetTextData("h_0002").m_text,
			tdm.GetTextData("h_0003").m_text,
			tdm.GetTextData("h_0004").m_text,
		};
		int[]	categoryList = new int[]
		{
			AppDefine.QUEST_CATEGORY_DUNGEON,
			AppDefine.QUEST_CATEGORY_MONSTER,
			AppDefine.QUEST_CATEGORY_ITEM,
			AppDefine.QUEST_CATEGORY_OTHER,
		};
		// Clearing first stops a repeated Init from adding the four entries a second time.
		m_questCategoryItemList.Clear();
		for( int i = 0; i < nameList.Length; ++i )
		{
			QuestCategoryItemData buff = new QuestCategoryItemData( nameList[i], categoryList[i] );
			buff.RecieveReward = false;
			m_questCategoryItemList.Add( buff );
		}
	}

	public	void	StartSetupQuest()
	{
		// Progress is refreshed before the category flags are computed from it.
		GameManager.instance.UpdateQuestProgress();
		SetupQuestCategorySelect();
	}

	public	void	StartUpdateQuest()
	{
		UpdateQuestCategorySelect();
	}
	
	// 非公開メッソド.
	// (初期表示) クエストのカテゴリ一覧を表示.
	private void	SetupQuestCategorySelect()
	{
		for( int i = 0; i < m_questCategoryItemList.Count; ++i )
		{
			List<QuestData.Param> recievedRewardList =
				GameManager.instance.CreateRecieveRewardQuestList( m_questCategoryItemList[i].Category );
			// A category gets the reward flag when CreateRecieveRewardQuestList returns any quest
			// for it; an empty list clears the flag.
			m_questCategoryItemList[i].RecieveReward = recievedRewardList.Count > 0 ? true : false;
		}
		m_uiHome.OpenQuestCategoryList( m_questCategoryItemList,
										SetupQuestCategoryListItem, UpdateQuestCategoryListItem );
		SetupQuestCategorySelectKeep();
	}

	private	void	SetupQuestCategorySelectKeep()
	{
		m_uiHome.SetupButton( 1 );
		m_parent.HomeButton.SetValidButtonReaction( true );

		UiTouchChecker.instance.ResetState();
	}

	private	void	UpdateQuestCategorySelect()
	{
		bool	isInvalidTouch = UiTouchChecker.instance.IsInValidClick();
		int clickId = m_uiHome.GetClickId();
		// Stays on this screen until a button is clicked or an invalid touch is reported.
		if( clickId == HomeDefine.INVALID_BUTTON_ID && isInvalidTouch == false )
		{
			return;
		}

		m_uiHome.SetValidButtonReaction( false, true );
		// 値を更新.
		m_parent.ClickedButton = m_uiHome.GetButton( clickId );

		// ファンタジー画面へ戻る.
		if ( clickId == 0 || isInvalidTouch == true )
		{
			// Button 0 and an invalid touch both return to the home screen.
			m_parent.ChangeHomeMain();
		}
		else
		{
			// Row buttons start at 1 because id 0 is the back button. For example, clickId 3 means
			// row 2, which is then mapped to a position in m_questCategoryItemList.
			int	buttonPositionIndex = m_uiHome.GetQuestCategoryListPositionIndex( clickId - 1 );
			m_questCategoryItem = m_questCategoryItemList[buttonPositionIndex];
			m_uiHome.SetValidButtonReaction( false, true );
			m_parent.ChangeWaitButtonOutSide( UpdateQuestSelect, SetupQuestSelect );
		}
	}

	//　(初期表示) 選択したカテゴリ内のクエストを一覧表示.
	private void	SetupQuestSelect()
	{
		// 新規データ(NEW)を通常データ状態に切り替える.
		GameManager gmInst = GameManager.instance;
		// These three updates run before the notice check and the list build, so both see current
		// states.
		gmInst.UpdateNewQuestData();
		gmInst.UpdateQuestProgress();
		gmInst.UpdateStateClearQuest();
		// クエスト全体報酬確認.
		if( m_parent.HomeButton.IsVisibleNoticeMark( 0 ) )
		{
			// clearState starts at the category count and drops by one for each category without
			// the reward flag. With four categories and one flagged it ends at 1 and the mark
			// stays; with none flagged it reaches 0 and notice mark 0 is hidden. This runs only
			// while the mark is visible, so it can turn the mark off but never on.
			int clearState = m_questCategoryItemList.Count;
			foreach( QuestCategoryItemData de in m_questCategoryItemList )
			{
				if( de.RecieveReward == false )
				{
					--clearState;
				}
			}
			if( clearState <= 0 )
			{
				// クリアしていない.
				m_parent.HomeButton.SetVisibleNoticeMark( 0, false );
			}
		}

		// Depends on m_questCategoryItem having been set by UpdateQuestCategorySelect.
		CreateQuestList( m_questCategoryItem.Category );
		m_uiHome.OpenQuestList( m_questItemList, SetupQuestListItem, UpdateQuestListItem );

		SetupQuestSelectKeep();
	}

	private	void	SetupQuestSelectKeep()
	{
		m_uiHome.SetupButton( 2 );
		m_parent.HomeButton.SetValidButtonReaction( true );
		UiTouchChecker.instance.ResetState();
	}

	private	void	UpdateQuestSelect()
	{
		bool	isInvalidTouch = UiTouchChecker.instance.IsInValidClick();
		int clickId = m_uiHome.GetClickId();
		if( clickId == HomeDefine.INVALID_BUTTON_ID && isInvalidTouch == false)
		{
			// 無効な値.
			return;
		}

		// クエスト一覧→クエストカテゴリの場合.
		m_uiHome.SetValidButtonReaction( false, true );
		m_parent.ClickedButton = m_uiHome.GetButton( clickId );
		// The back button or an invalid touch returns to the category list through the full setup,
		// which recomputes the category flags.
		if( clickId == 0 || isInvalidTouch == true)
		{
			m_uiHome.SetValidButtonReaction( false, true );
			m_parent.ChangeWaitButtonOutSide( UpdateQuestCategorySelect, SetupQuestCategorySelect );
			return;
		}

		// クエスト一覧→クエスト詳細の場合.
		m_uiHome.SetValidButtonReaction( false, true );
		// Same offset as the category list: clickId minus 1 is the row, which is mapped to an
		// index into m_questItemList.
		int positionIndex = m_uiHome.GetQuestListPositionIndex( clickId - 1 );
		m_questItem = m_questItemList[positionIndex];
		// Quests with IsReceiveReward false open the plain detail window; the others open the
		// reward confirmation.
		if( m_questItem.IsReceiveReward == false )
		{
			// 報酬未受け取り.
			m_parent.ChangeWaitButtonOutSide( UpdateQuestDetail, SetupQuestDetail );
		}
		else
		{
			// 報酬受け取り済み.
			m_parent.ChangeWaitButtonOutSide( UpdateQuestDetailReward, SetupQuestDetailReward );
		}
	}
	
	//　(初期表示) クエスト詳細窓.
	private void	SetupQuestDetail()
	{
		m_uiHome.OpenQuestDetailWindow( m_questItem );
		m_uiHome.SetupButton( 3 );

		QuestProgressData qpd = GameManager.instance.GetQuestProgressData( m_questItem.Id );
		// Opening the detail moves a PROGRESS_NEW quest to PROGRESS directly in the progress data.
		if( qpd.State == AppDefine.QUEST_STATE_PROGRESS_NEW )
		{
			// 進行中 (NEW) から 進行中 (NORMAL)へ遷移.
			qpd.State = AppDefine.QUEST_STATE_PROGRESS;
		}
		m_parent.HomeButton.SetValidButtonReaction( false );
		UiTouchChecker.instance.ResetState();
	}
	
	//　クエスト詳細窓.
	private void	UpdateQuestDetail()
	{
		DialogWindowManager.eButton clickedButton = m_uiHome.ClickWindow();
		// Parsed as (clickedButton == INVALID) == false, so any real window button or an invalid
		// touch closes the window.
		if( clickedButton == DialogWindowManager.eButton.INVALID == false
		|| UiTouchChecker.instance.IsInValidClick()
		)
		{
			// 値を更新.
			m_uiHome.SetReactionButtonWindow( false );
			m_uiHome.ResetStateButtonWindow();
			m_parent.ClickedButton = m_uiHome.GetButtonWindow( clickedButton );

			// クエスト一覧に遷移.
			m_uiHome.CloseWindow();
			// SetupQuestSelectKeep leaves the list as it is and only restores buttons and touch
			// state.
			m_parent.ChangeWaitButtonOutSide( UpdateQuestSelect, SetupQuestSelectKeep );
		}
	}

	//　(初期表示) クエスト詳細報酬確認窓.
	private void	SetupQuestDetailReward()
	{
		m_uiHome.OpenQuestDetailRewardWindow( m_questItem );
		m_uiHome.SetupButton( 4 );
		m_parent.HomeButton.SetValidButtonReaction( false );
		UiTouchChecker.instance.ResetState();
	}

	// クエスト詳細窓.
	private void	UpdateQuestDetailReward()
	{
		// 報酬受け取り.
		DialogWindowManager.eButton clickedButton = m_uiHome.ClickWindow();
		// NO, CLOSE and an invalid touch go back to the list, and YES opens the reward dialog. Any
		// other button value leaves this window waiting.
		if( clickedButton == DialogWindowManager.eButton.NO
		||	clickedButton == DialogWindowManager.eButton.CLOSE
		||	UiTouchChecker.instance.IsInValidClick()
		)
		{
			// キャンセル.
			m_uiHome.SetReactionButtonWindow( false );
			m_uiHome.ResetStateButtonWindow();
			m_parent.ClickedButton = m_uiHome.GetButtonWindow( clickedButton );

			// クエスト一覧に遷移.
			m_uiHome.CloseWindow();
			m_parent.ChangeWaitButtonOutSide( UpdateQuestSelect, SetupQuestSelectKeep );
		}
		else if( clickedButton == DialogWindowManager.eButton.YES )
		{
			// 報酬を受け取る.
			m_parent.ChangeWaitButtonOutSide( UpdateQuestReward, SetupQuestReward );
		}
	}

	//　(初期表示) 報酬を受け取るダイアログ.
	private void	SetupQuestReward()
	{
		m_uiHome.OpenQuestRewardWindow( m_questItem );
		m_uiHome.SetupButton( 5 );

		// ゲットしたアイテムをインベントリに格納.
		GameManager gamemgr = GameManager.instance;
		UserData ud = gamemgr.UserData;
		// The item is added in the setup step, when the reward dialog opens, not when the dialog
		// is dismissed. The quest then moves to END, so on the next list build it fails IsClear
		// and passes IsEnd.
		ud.AddItem( ud.ItemList, m_questItem.RewardItem.m_id, m_questItem.RewardItemNum, true );

		// ステータス更新.
		ga.SingletonMono<UiStatusBar>.instance.UpdateStatus();

		// データベースに保存.
		QuestProgressData qpd = gamemgr.GetQuestProgressData( m_questItem.Id );
		qpd.State = AppDefine.QUEST_STATE_END;

		m_parent.HomeButton.SetValidButtonReaction( false );
		UiTouchChecker.instance.ResetState();

		// カテゴリ状態更新
		List<QuestData.Param> recievedRewardList =
			gamemgr.CreateRecieveRewardQuestList( m_questCategoryItem.Category );
		// Here the category flag can only be cleared, never set. It is cleared once
		// CreateRecieveRewardQuestList finds no quest left in the category.
		if( recievedRewardList.Count <= 0 )
		{
			m_questCategoryItem.RecieveReward = false;
		}
	}

	private void	UpdateQuestReward()
	{
		DialogWindowManager.eButton clickedButton = m_uiHome.ClickWindow();
		if( clickedButton == DialogWindowManager.eButton.INVALID == false
		|| UiTouchChecker.instance.IsInValidClick()
		)
		{
			// アイテム受取確認ダイアログの値を取得.
			m_uiHome.SetReactionButtonWindow( false );
			m_uiHome.ResetStateButtonWindow();
			m_parent.ClickedButton = m_uiHome.GetButtonWindow( clickedButton );

			// クエスト詳細に遷移.
			m_uiHome.CloseWindow();

			// 概要の非表示化.
			m_questItemList.Remove( m_questItem );
			// The quest is removed and the UI is given the new count; SetupQuestSelect then
			// rebuilds m_questItemList from the current states.
			m_uiHome.RemoveQuestItemFromList( m_questItemList.Count );
			
			// クエスト一覧画面へ戻る.
			m_parent.ChangeWaitButtonOutSide( UpdateQuestSelect, SetupQuestSelect );
		}
	}

	/// <summary>
	/// Builds the list in three passes over the same category, so cleared quests come first, then
	/// quests in progress, then ended ones. Quests whose state matches none of the three are left
	/// out.
	/// </summary>
	private void	CreateQuestList( int i_category )
	{
		// リストをクリア.
		m_questItemList.Clear();

		// クリア判定.
		CreateQuestList( i_category, IsClear );

		// 進行中.
		CreateQuestList( i_category, IsProgress );

		// リストの末尾にクリア済み.
		CreateQuestList( i_category, IsEnd );
	}

    //指定された状態かどうか調べるための、delegateの定義
	private delegate bool IsEqualState( int i_state );

	/// <summary>
	/// Appends each valid quest of the category whose progress state passes the predicate, copying
	/// title, text, counts and reward into a new row.
	/// </summary>
	private void	CreateQuestList( int i_category, IsEqualState i_isEqualState )
	{
		GameManager gamemgr = GameManager.instance;

		List<QuestData.Param> listParam = gamemgr.CreateValidQuestList( i_category );
		foreach( QuestData.Param param in listParam )
		{
			// セーブデータの中から QuestIDが一致するものを探す
			QuestProgressData qpd = gamemgr.GetQuestProgressData( param.m_id );
			if( i_isEqualState( qpd.State ) == false )
			{
				// 指定のものではない.
				continue;
			}

			bool	bQuestCountParam = false;
			// These three dungeon conditions are shown as 0 of 1 instead of stored progress. A
			// battle-count quest reads 0/1, while a quest with m_clearConditionNum 10 and progress
			// 4 reads 4/10.
			if(param.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_BATTLE_NUM
			|| param.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAN_HIT_NUM
			|| param.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN
			)
			{
				// 毎回累積するパラメータ.
				bQuestCountParam = true;
			}
			
			QuestItemData item = new QuestItemData();
			item.Id = param.m_id;
			item.Title = param.m_title;
			item.Exp = param.m_explanation;
			if( qpd != null )
			{
				if( bQuestCountParam )
				{
					item.ProgressNum = 0;
				}
				else
				{
					item.ProgressNum = qpd.Progress;
				}
			}
			else
			{
				item.ProgressNum = 0;
			}

			item.IsClear = qpd.IsClear();
			item.IsReceiveReward = qpd.IsRecieveAward();

			if( bQuestCountParam )
			{
				item.TargetNum = 1;
			}
			else
			{
				item.TargetNum = param.m_clearConditionNum;
			}
			item.State = qpd.State;
			item.RewardItem = ItemDataManager.instance.GetItemData( param.m_rewardItemId );
			item.RewardItemNum = param.m_rewardItemNum;
			m_questItemList.Add( item );
		}
	}

	// 進行中か確認.
	private bool	IsProgress( int i_state )
	{
		if( i_state != AppDefine.QUEST_STATE_PROGRESS_NEW
		 && i_state != AppDefine.QUEST_STATE_PROGRESS )
		{
			// 進行中ではない.
			return false;
		}
		return true;
	}

	// クリアしているか確認.
	private bool	IsClear( int i_state )
	{
		if( i_state != AppDefine.QUEST_STATE_CLEAR_NEW
		 && i_state != AppDefine.QUEST_STATE_CLEAR )
		{
			// クリアしていない.
			return false;
		}
		return true;
	}
	
	// クリアして報酬を受け取り済みか確認.
	private bool	IsEnd( int i_state )
	{
		if( i_state != AppDefine.QUEST_STATE_END )
		{
			// 受け取り済みではない.
			return false;
		}
		return true;
	}
	
	// データのリセット.
	public	void ResetParam()
	{
		// Called from HomeMain._Deactive. Only the quest is cleared; m_questCategoryItem is kept.
		m_questItem = null;
	}
	
}
