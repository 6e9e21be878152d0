/*
 * Manages the quest panel's scrolling list, which shows either quest categories or quests in the
 * same grid, and builds the text for quest dialogs. Setup caches the panel, list and grid objects
 * and must run before any other method. Opening a list sets its title, hands the caller's setup
 * and update callbacks to the grid's MenuListItem2, then resets the grid with the item count. Each
 * list row carries the widgets of both layouts, and InitQuestItem shows one set and hides the
 * other.
 */
using UnityEngine;
using System.Collections.Generic;
using ga;

//クエスト制御.cs

public class UiQuest {
	
	//============================================================================================================
	//メンバ変数:
	//============================================================================================================
	private GameObject m_rootObj;	//クエスト画面オブジェクト
	private GameObject m_listObj;	//クエストリストオブジェクト
	private GameObject m_gridObj;	//グリッドオブジェクト

	//============================================================================================================
	//メインルーチン:
	//============================================================================================================
	
	//クエストカテゴリーリストセットアップ
	public void SetupQuestCategoryListItem(GameObject i_obj, QuestCategoryItemData i_data, float i_time)
	{
		// The row is switched to the category layout before its contents are filled.
		InitQuestItem(i_obj, false);
		UpdateQuestCategoryListItem(i_obj, i_data, i_time);
	}

	//クエストカテゴリーリスト更新
	public void UpdateQuestCategoryListItem(GameObject i_obj, QuestCategoryItemData i_data, float i_time)
	{
		//カテゴリー名テキスト更新
		i_obj.transform.FindChild("TxtCategory").GetComponent<UILabel>().text = i_data.Name;
		
		//赤マーク部分を更新
		i_obj.transform.FindChild("RedMark").gameObject.SetActive(i_data.RecieveReward);
		
		// Category indexes this array, so it must be 0 to 4; 0 gives an empty sprite name and 3,
		// for example, gives icon_mate001.
		string[] sprites = new string[]{ string.Empty, "icon_dungeon", "icon_monster", "icon_mate001", "icon_other" };
		i_obj.transform.FindChild("CategoryIcon").GetComponent<UISprite>().spriteName
			= sprites[i_data.Category];

		//アニメーションプレイ
		if(i_data.RecieveReward){
			i_obj.animation["HomeButtonRedMark"].wrapMode = WrapMode.PingPong;
			i_obj.animation.Play("HomeButtonRedMark");
			// The clip starts at i_time so this row's mark pulses in phase with the time the
			// caller passes.
			i_obj.animation["HomeButtonRedMark"].time = i_time;
		}
	}

	//クエストリストセットアップ
	public void SetupQuestListItem(GameObject i_obj, QuestItemData i_data)
	{
		// The row is switched to the quest layout, which hides the category widgets including
		// RedMark.
		InitQuestItem(i_obj, true);

		UpdateQuestListItem(i_obj, i_data);
	}

	//クエストリスト更新
	public void UpdateQuestListItem(GameObject i_obj, QuestItemData i_data)
	{
		//テキストを更新
		i_obj.transform.FindChild("TxtQuest").GetComponent<UILabel>().text = i_data.Title;
		
		GameObject txtNo = i_obj.transform.FindChild("TxtNo").gameObject;
		GameObject clearMark = i_obj.transform.FindChild("ClearMark").gameObject;
		GameObject finishMark = i_obj.transform.FindChild("FinishMark").gameObject;

		//クリアしてなければ進捗状況を出す
		if(i_data.IsClear == false){
			
			txtNo.SetActive(true);
			txtNo.GetComponent<UILabel>().text = string.Format("{0}/{1}", i_data.ProgressNum, i_data.TargetNum);
			
			clearMark.SetActive(false);
			finishMark.SetActive(false);
		}
		else if(i_data.State == AppDefine.QUEST_STATE_CLEAR_NEW
		 	 || i_data.State == AppDefine.QUEST_STATE_CLEAR){
			
			//クリアしていたらクリアマークを出す
			clearMark.SetActive(true);
			finishMark.SetActive(false);
			txtNo.SetActive(false);
		}
		else if(i_data.State == AppDefine.QUEST_STATE_END){

			//終了したらクリア済みマークを出す
			clearMark.SetActive(false);
			finishMark.SetActive(true);
			txtNo.SetActive(false);
		}
	}
	
	//クエストアイテムを初期化
	public void InitQuestItem(GameObject i_obj, bool i_bQuest)
	{
		// i_bQuest true shows the quest widgets and hides the category ones; false does the
		// reverse, and RedMark and CategoryIcon belong to categories only.
		Transform trans = i_obj.transform;
		
		trans.FindChild("TxtCategory").gameObject.SetActive(!i_bQuest);
		trans.FindChild("TxtQuest").gameObject.SetActive(i_bQuest);
		trans.FindChild("RedMark").gameObject.SetActive(!i_bQuest);
		trans.FindChild("ClearMark").gameObject.SetActive(i_bQuest);
		trans.FindChild("FinishMark").gameObject.SetActive(i_bQuest);
		trans.FindChild("TxtNo").gameObject.SetActive(i_bQuest);
		trans.FindChild("CategoryIcon").gameObject.SetActive(!i_bQuest);
		trans.FindChild("QuestBase").gameObject.SetActive(i_bQuest);
	}

	//セットアップ
	public void Setup()
	{
		// Every other method depends on these three fields, so this path lookup must succeed
		// first.
		m_rootObj = GameObject.Find("UiHome/Bar/Panel/Quest").gameObject;
		m_listObj = m_rootObj.transform.FindChild("WinMiddle").gameObject;
		m_gridObj = m_listObj.transform.FindChild("Scroll View/Grid").gameObject;
		
		MenuListItem2 menu = m_gridObj.GetComponent<MenuListItem2>();
		menu.Initialize();
	}

	//クエストリストを開く
	public void OpenQuestList(List<QuestItemData> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		m_rootObj.SetActive(true);

		//テキスト取得準備
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;

		//カテゴリリストタイトル表示
		UILabel label = GetListTitleLabel();
		label.text = textDataMgr.GetTextData("h_0005").m_text;
		
		//クエストリストセットアップ処理を渡してリストを更新
		MenuListItem2 menu = m_gridObj.GetComponent<MenuListItem2>();
		menu.OnSetupItemCallback = i_setup;
		menu.OnUpdateItemCallback = i_update;

		// The quest list resets the grid directly; the category list reaches the same call through
		// ResetQuestItemFromList, both with true.
		menu.ResetItemList(i_dataList.Count, true);
	}

	//クエストリストを閉じる
	public void CloseQuestList()
	{
		m_rootObj.SetActive(false);
	}
	
	//クエストカテゴリーリストを開く
	public void OpenQuestCategoryList(List<QuestCategoryItemData> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		m_rootObj.SetActive(true);

		//テキスト取得準備
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		
		//カテゴリリストタイトル表示
		UILabel label = GetListTitleLabel();
		label.text = textDataMgr.GetTextData("h_0006").m_text;
		
		//クエストカテゴリーリストセットアップ処理を渡してリストを更新
		MenuListItem2 menu = m_gridObj.GetComponent<MenuListItem2>();
		menu.OnSetupItemCallback = i_setup;
		menu.OnUpdateItemCallback = i_update;
		
		ResetQuestItemFromList(i_dataList.Count, true);
	}

	//クエストカテゴリリストを閉じる
	public void CloseQuestCategoryList()
	{
		m_rootObj.SetActive(false);
	}
	
	//クエスト詳細ウィンドウを開く
	public void OpenQuestDetailWindow(QuestItemData i_data)
	{
		//テキストを渡して表示
		var list = CreateTextDataList(i_data);
		ga.SingletonMono<DialogWindowManager>.instance.Open(DialogWindowManager.eType.M_QUEST, list, "se_002B", "se_003", null);
	}
	
	//クエスト詳細＋報酬ウィンドウを開く
	public void OpenQuestDetailRewardWindow(QuestItemData i_data)
	{
		//テキストを渡して表示
		var list = CreateTextDataList(i_data);
		ga.SingletonMono<DialogWindowManager>.instance.Open(DialogWindowManager.eType.M_QUEST_RECIEVE_REWARD, list, "se_002B", "se_003", null);
	}

	//テキスト情報リストを作成
	private List<DialogWindow.TextData> CreateTextDataList(QuestItemData i_data)
	{
		//テキスト取得準備
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		
		//ウィンドウ新規作成
		var list = new List<DialogWindow.TextData>();
		DialogWindow.TextData data = null;
		
		//クエスト報酬をQuestTxtItemへ
		data = new DialogWindow.TextData();
		data.ObjName = "QuestTxtItem";
		
		// Three reward texts: ordinary items use h_0007, game money that is not virtual money uses
		// h_0008, and virtual money uses h_0011 with the count before the name, whatever the
		// game-money check says.
		if(AppUtil.IsGameMoneyFromItemId(i_data.RewardItem.m_id) == false
		&& AppUtil.IsVirtualMoneyItemId(i_data.RewardItem.m_id) == false){
			data.Text = string.Format(textDataMgr.GetTextData("h_0007").m_text, i_data.RewardItem.m_name, i_data.RewardItemNum);
		}
		else if(AppUtil.IsVirtualMoneyItemId(i_data.RewardItem.m_id) == false){
			data.Text = string.Format(textDataMgr.GetTextData("h_0008").m_text, i_data.RewardItem.m_name, i_data.RewardItemNum);
		}
		else{
			data.Text = string.Format(textDataMgr.GetTextData("h_0011").m_text, i_data.RewardItemNum, i_data.RewardItem.m_name);
		}

		list.Add(data);
		
		//タイトルQuestTitTxt
		data = new DialogWindow.TextData();
		data.ObjName = "QuestTitTxt";
		data.Text = i_data.Title;
		list.Add(data);
		
		//めっせーじを出す
		data = new DialogWindow.TextData();
		data.ObjName = "QuestTxt";
		data.Text = i_data.Exp;
		list.Add(data);
		
		//クリアしてれば100％ではなく、最大値を表示する
		data = new DialogWindow.TextData();
		data.ObjName = "QuestTxtNo";
		int progress = i_data.ProgressNum;
		// Example: a cleared quest with ProgressNum 7 and TargetNum 10 shows 10/10.
		if(i_data.IsClear == true){
			progress = i_data.TargetNum;
		}
		
		data.Text = string.Format("{0}/{1}", progress, i_data.TargetNum);
		list.Add(data);

		return list;
	}

	//クエスト報酬受け取りウィンドウを開く
	public void OpenQuestRewardWindow(QuestItemData i_data)
	{
		//テキスト取得準備
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		
		//テキスト
		var list = new List<DialogWindow.TextData>();
		DialogWindow.TextData data = null;
		
		//S_OKの情報を入力
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		
		//報酬種類で表示テキストを変更する
		if(AppUtil.IsGameMoneyFromItemId(i_data.RewardItem.m_id) == false
		&& AppUtil.IsVirtualMoneyItemId(i_data.RewardItem.m_id) == false){
			data.Text = string.Format(textDataMgr.GetTextData("h_0009").m_text, i_data.Title, i_data.RewardItem.m_name, i_data.RewardItemNum);
		}
		else if(AppUtil.IsVirtualMoneyItemId(i_data.RewardItem.m_id) == false){
			data.Text = string.Format(textDataMgr.GetTextData("h_0010").m_text, i_data.Title, i_data.RewardItem.m_name, i_data.RewardItemNum);
		}
		else{
			data.Text = string.Format(textDataMgr.GetTextData("h_0012").m_text, i_data.Title, i_data.RewardItemNum, i_data.RewardItem.m_name);
		}
		
		list.Add(data);
		
		ga.SingletonMono<DialogWindowManager>.instance.Open(DialogWindowManager.eType.S_OK, list, "se_002B", "se_003", null);
	}

	//リスト要素の並び順序番号を取得
	public int GetPositionIndex(int i_itemIndex)
	{
		MenuListItem2 menu = m_gridObj.GetComponent<MenuListItem2>();
		// Same lookup as GetQuestListPositionIndex; i_itemIndex must be a valid index into
		// ItemList.
		return menu.ItemList[i_itemIndex].position_index;
	}
	
	//リスト制御を取得
	public MenuListItem2 GetMenuListItem2()
	{
		return m_gridObj.GetComponent<MenuListItem2>();
	}

	//リストタイトルラベル
	private UILabel GetListTitleLabel()
	{
		return m_listObj.transform.FindChild("IndexOrnament/TxtIndex").GetComponent<UILabel>();
	}

	//閉じるボタン
	public GameObject GetCloseButton()
	{
		return m_listObj.transform.FindChild("ButtonX").gameObject;
	}

	//リストの操作を有効状態にするか
	public void SetEnableListWindowCollider(bool i_bEnabled)
	{
		// Turning this BoxCollider off is how list input is blocked while a quest dialog is shown.
		m_listObj.GetComponent<BoxCollider>().enabled = i_bEnabled;
	}

	//クエストのリスト項目を再設定する
	public void ResetQuestItemFromList(int i_listItemNum, bool i_bReset = true)
	{
		// i_bReset defaults to true; UiHome.RemoveQuestItemFromList passes false.
		GetMenuListItem2().ResetItemList(i_listItemNum, i_bReset);
	}

	//リスト要素の並び順序番号を取得
	public int GetQuestListPositionIndex(int i_itemIndex)
	{
		return GetMenuListItem2().ItemList[i_itemIndex].position_index;
	}

	//リスト要素の並び順序番号を取得
	public int GetQuestCategoryListPositionIndex(int i_itemIndex)
	{
		// Identical to the quest version because both lists share one grid.
		return GetMenuListItem2().ItemList[i_itemIndex].position_index;
	}
}
