/*
 * Configures the home screen's UI for each mode. SetupButton rebuilds the inherited ButtonList and
 * toggles the main buttons, quest list and dialog window for the eButtonSet value given.
 * Quest-list work is handed to a UiQuest instance, which _Start sets up and then hides. The
 * serial-code button, the child named Button03, is shown only while m_bVisibleSerialCode is set,
 * and the paths that rebuild or reshow the panel read that flag.
 */
using UnityEngine;
using System.Collections.Generic;

//ホーム画面UI.cs

public class UiHome : UiHomeBase {

    /// <summary>
    /// SetupButton casts its int argument to this enum, so callers pass these members as ints.
    /// </summary>
    public enum eButtonSet
    {
        SELECT_HOME,
        SELECT_QUEST_CATEGORY,
        SELECT_QUEST,
        QUEST_DETAIL,
        QUEST_DETAIL_REWARD,
        QUEST_REWARD,
		LISTEN,
		SERIAL_CODE,
    };

	//============================================================================================================
	//メンバ変数:
	//============================================================================================================
	public GameObject[] m_mainButton;		//ホーム画面のメインボタン配列
	/// <summary>
	/// Changed only by SetVisibleSerialCodeButton; SetupButton and SetActiveBackGroundOnly read it
	/// when they show or list Button03.
	/// </summary>
	private bool m_bVisibleSerialCode = false;	//シリアルコード入力ボタンを表示するか

	private UiQuest m_uiQuest = new UiQuest();

	//============================================================================================================
	//メインルーチン:
	//============================================================================================================
	
	//開始処理
	protected override void _Start()
	{
		//ベースクラスの開始処理を行う
		StartBase();

		m_uiQuest.Setup();

		// Setup must come first because CloseQuestList uses the root object that Setup caches.
		m_uiQuest.CloseQuestList();
	}

	//更新処理
	protected override void _Update()
	{

	}

	//============================================================================================================
	//ボタンリスト操作:
	//============================================================================================================
	
	//ボタンをセットアップする
	public override void SetupButton(int i_index = 0)
	{
		//念のためボタンリストをクリアする
		ButtonList.Clear();

		//ボタンセット
		eButtonSet index = (eButtonSet)i_index;
		switch(index){

		//トップ画面のボタン
		case eButtonSet.SELECT_HOME:

			//ボタンをメニューのボタン画像に合わせる
			GameObject[] buttonObj = m_mainButton;
			// Example: with the flag off, Button03 is skipped and left out of ButtonList but not
			// deactivated here; SetVisibleSerialCodeButton sets its visibility.
			foreach(GameObject obj in buttonObj){

				bool bEnabled = true;

				//対象が「シリアルコード入力」の場合
				if(obj.name.Equals("Button03")){

					bEnabled = m_bVisibleSerialCode;
				}

				if (bEnabled)
				{
					//表示し、ボタンリストに入れる
					obj.SetActive(bEnabled);
					ButtonList.Add(obj);
				}
			}

			SetVisibleButton(true);

			//領域を更新
			ResetButton();
			break;

		//クエストカテゴリー選択
		case eButtonSet.SELECT_QUEST_CATEGORY:
		// Both list modes share one grid, so ButtonList ends up holding the close button followed
		// by every current list item.
		case eButtonSet.SELECT_QUEST:

			//ホーム画面のボタンは無効
			foreach(GameObject obj in m_mainButton)
			{
				obj.SetActive(false);
			}

			//クエストリスト用ボタンをセット
			SetMenuListItem2(m_uiQuest.GetMenuListItem2());

			//閉じるボタンを追加
			ButtonList.Add(m_uiQuest.GetCloseButton());

			//リストアイテム追加
			foreach(MenuListItem2.ItemInfo info in m_uiQuest.GetMenuListItem2().ItemList)
			{
				ButtonList.Add(info.item.gameObject);
			}
			
			//クエストリスト操作を有効化
			m_uiQuest.SetEnableListWindowCollider(true);

			SetVisibleButton(true);
			SetValidButtonReaction(true, true);
			ResetButton();
			break;

		//クエスト詳細ウィンドウ表示
		case eButtonSet.QUEST_DETAIL:
		// For the detail cases, ButtonList stays empty after the Clear above, and only the dialog
		// window reacts.
		case eButtonSet.QUEST_DETAIL_REWARD:

			//クエストリスト操作を無効化
			m_uiQuest.SetEnableListWindowCollider(false);

			//ダイアログウィンドウは有効
			SetReactionButtonWindow(true);
			ResetStateButtonWindow();
			break;

		//クエスト報酬受け取りウィンドウ
		case eButtonSet.QUEST_REWARD:

			//クエストリスト操作を無効化
			m_uiQuest.SetEnableListWindowCollider(false);
			
			//ダイアログウィンドウは有効
			SetReactionButtonWindow(true);
			ResetStateButtonWindow();
			break;

		//リッスン画面表示
		case eButtonSet.LISTEN:

			//ホーム画面のボタンは無効
			foreach(GameObject obj in m_mainButton){
				obj.SetActive(false);
			}
			
			//ダイアログウィンドウは有効
			SetReactionButtonWindow(true);
			ResetStateButtonWindow();
			break;

		//シリアルコード入力表示
		case eButtonSet.SERIAL_CODE:

			//ホーム画面のボタンは無効
			foreach(GameObject obj in m_mainButton){
				obj.SetActive(false);
			}

			//ダイアログウィンドウは有効
			SetReactionButtonWindow(true);
			ResetStateButtonWindow();
			break;

		}
	}

	//============================================================================================================
	//UI制御:
	//============================================================================================================
	
	//クエストボタン赤マーク制御
	public void SetupQuestButtonRedMark(bool i_bVisible, float i_time)
	{
		//オブジェクトを取得し、有効状態を変更する
		GameObject obj = m_mainButton[0].transform.FindChild("RedMark").gameObject;
		obj.SetActive(i_bVisible);
		
		//アニメーションプレイ
		if(i_bVisible){
			m_mainButton[0].animation["HomeButtonRedMark"].wrapMode = WrapMode.PingPong;
			m_mainButton[0].animation.Play("HomeButtonRedMark");
			m_mainButton[0].animation["HomeButtonRedMark"].time = i_time;
		}
	}

	//クエストカテゴリーリストセットアップ
	public void SetupQuestCategoryListItem(GameObject i_obj, QuestCategoryItemData i_data, float i_time)
	{
		m_uiQuest.SetupQuestCategoryListItem(i_obj, i_data, i_time);
	}
	
	//クエストカテゴリーリスト更新
	public void UpdateQuestCategoryListItem(GameObject i_obj, QuestCategoryItemData i_data, float i_time)
	{
		m_uiQuest.UpdateQuestCategoryListItem(i_obj, i_data, i_time);
	}
	
	//クエストリストセットアップ
	public void SetupQuestListItem(GameObject i_obj, QuestItemData i_data)
	{
		m_uiQuest.SetupQuestListItem(i_obj, i_data);
	}
	
	//クエストリスト更新
	public void UpdateQuestListItem(GameObject i_obj, QuestItemData i_data)
	{
		m_uiQuest.UpdateQuestListItem(i_obj, i_data);
	}

	//クエストカテゴリーリストを開く
	public void OpenQuestCategoryList(List<QuestCategoryItemData> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		m_uiQuest.OpenQuestCategoryList(i_dataList, i_setup, i_update);
	}

	//クエストリストを開く
	public void OpenQuestList(List<QuestItemData> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		m_uiQuest.OpenQuestList(i_dataList, i_setup, i_update);
	}

	//クエストリストを閉じる
	public void CloseQuestList()
	{
		m_uiQuest.CloseQuestList();
	}

	//クエスト詳細ウィンドウを開く
	public void OpenQuestDetailWindow(QuestItemData i_data)
	{
		m_uiQuest.OpenQuestDetailWindow(i_data);
	}

	//クエスト詳細＋報酬ウィンドウを開く
	public void OpenQuestDetailRewardWindow(QuestItemData i_data)
	{
		m_uiQuest.OpenQuestDetailRewardWindow(i_data);
	}

	//クエスト報酬受け取りウィンドウを開く
	public void OpenQuestRewardWindow(QuestItemData i_data)
	{
		m_uiQuest.OpenQuestRewardWindow(i_data);
	}

	//クエストを表示から削除する
	public void RemoveQuestItemFromList(int i_listItemNum)
	{
		// Passes the new item count with the reset flag false, whereas opening the category list
		// passes true.
		m_uiQuest.ResetQuestItemFromList(i_listItemNum, false);
	}

	//リスト要素の並び順序番号を取得
	public int GetQuestListPositionIndex(int i_itemIndex)
	{
		return m_uiQuest.GetQuestListPositionIndex(i_itemIndex);
	}

	//リスト要素の並び順序番号を取得
	public int GetQuestCategoryListPositionIndex(int i_itemIndex)
	{
		return m_uiQuest.GetQuestCategoryListPositionIndex(i_itemIndex);
	}

	//リッスン画面を閉じる
	public void CloseListenWindow()
	{
		CloseWindow();
	}

	//シリアルコードを入力画面を閉じる
	public void CloseSerialCodeWindow()
	{
		CloseWindow();
	}

	//背景だけ出す(use for:quest)
	public void SetActiveBackGroundOnly(bool i_bOnly)
	{
		Transform trans = m_root.transform.FindChild("Panel");
		if(i_bOnly){

			// Everything under Panel is hidden first and then only the background, index and
			// buttons 01 to 03 are reshown; reversing the order would let the loop undo them.
			for(int i = 0; i < trans.childCount; ++i){
				trans.GetChild(i).gameObject.SetActive(false);
			}

			trans.FindChild("BackGround").gameObject.SetActive(true);

			//カテゴリ名表示部分のみ表示
			trans.FindChild("Index").gameObject.SetActive(true);

			//終了ボタン表示部分
			trans.FindChild("Button01").gameObject.SetActive(true);

			//リッスンボタン
			trans.FindChild("Button02").gameObject.SetActive(true);

			//シリアルコード入力ボタン
			trans.FindChild("Button03").gameObject.SetActive(m_bVisibleSerialCode);
		}
		else{
			// Reverse case: all children are shown, then Quest is hidden and Button03 follows the
			// flag again.
			for(int i = 0; i < trans.childCount; ++i){
				trans.GetChild(i).gameObject.SetActive(true);
			}

			trans.FindChild("daughter").gameObject.SetActive(true);
			trans.FindChild("Quest").gameObject.SetActive(false);

			//シリアルコード入力ボタン
			trans.FindChild("Button03").gameObject.SetActive(m_bVisibleSerialCode);
		}
	}

	//シリアルコード入力ボタンを表示するか
	public void SetVisibleSerialCodeButton(bool i_bVisible){

		Transform trans = m_root.transform.FindChild("Panel");
		m_bVisibleSerialCode = i_bVisible;

		//シリアルコード入力ボタン
		trans.FindChild("Button03").gameObject.SetActive(i_bVisible);
	}

	//ムスメを出現
	public void PlayInAnmDaughter()
	{
		m_root.animation.Play("DoughterInBar");

		//表示を確実に行う
		m_root.transform.FindChild("Panel/daughter").gameObject.SetActive(true);
		m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>().PlayIn();
	}

	//ムスメのフェードが処理衆か
	public bool IsPlayingInAnmDaughter()
	{
		// Reads the fade state of the same daughter object whose fade PlayInAnmDaughter starts.
		return m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>().IsPlaying();
	}
}
