/*
 * Shows a scrolling list of battle history in the dungeon battle panel, newest first, with a
 * darkness overlay on top. Setup finds the objects once and registers the two callbacks through
 * which MenuListItem2 fills each row from m_historyList. AddHistory inserts at index 0 and resets
 * the list to the new count so the rows redraw. Open shows the panel, can empty the visible rows,
 * and sets the overlay opaque or transparent from the darkness abnormal state. Close stops the
 * animation and empties both the data and the rows, and Setup must run before any other method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UiBattleHistory : BaseMonoBehaviour
{
	GameObject 	m_menuListObj = null;
	MenuListItem2 m_menuListItem = null;
	List< BattleHistory> m_historyList = new List< BattleHistory>();
	GameObject m_darknessObj = null;
	Animation m_darknessAnim = null;
	UIWidget m_darknessWidget = null;
	/// <summary>
	/// Captured at Setup; Open keeps this RGB and only switches the alpha between 0 and 1.
	/// </summary>
	Color m_darknessSrcColor;


	//一覧の項目を初期化するコールバック関数
	public void OnSetupItemHistoryList( Transform i_Item, int i_ItemIndex)
	{
		GameObject obj = i_Item.gameObject;
		BattleHistory data = m_historyList[i_ItemIndex];
		SetupHistoryItem( i_ItemIndex, obj, data);
	}

	//一覧の項目を更新するコールバック関数
	public void OnUpdateItemHistoryList( Transform i_Item, int i_ItemIndex, int i_PositionIndex)
	{
		GameObject obj = i_Item.gameObject;
		// The entry is chosen by position index, so a reused row shows the entry at its current
		// place in the list.
		BattleHistory data = m_historyList[i_PositionIndex];
		SetupHistoryItem( i_PositionIndex, obj, data);
	}


	protected override void _Start() {}
	protected override void _Update() {}

	//初期化
	public void Setup()
	{
		// The guard makes the lookups and callback registration happen once; later calls do
		// nothing.
		if( m_menuListItem == null){
			m_menuListObj = GameObject.Find("UiDungeon/panel/Battle/Parts/History");
			m_menuListItem = m_menuListObj.transform.FindChild("HisList/Scroll View/Grid").GetComponent<MenuListItem2>();

			m_darknessObj   = m_menuListObj.transform.FindChild("StateDarkness").gameObject;
			// The animation sits on the History object itself, not on the StateDarkness child.
			m_darknessAnim  = m_menuListObj.transform.GetComponent<Animation>();
			m_darknessWidget    = m_darknessObj.GetComponent<UIWidget>();
			m_darknessSrcColor  = m_darknessWidget.color;
			m_menuListItem.OnSetupItemCallback = new MenuListItem2.OnSetupItem( OnSetupItemHistoryList);
			m_menuListItem.OnUpdateItemCallback = new MenuListItem2.OnUpdateItem( OnUpdateItemHistoryList);
			m_historyList.Clear();
		}
	}
	//オープン
	public void Open(bool i_b_clear = true, bool i_b_abnormal = true)
	{
		m_menuListObj.SetActive( true);
		if (i_b_clear) {
			// Only the visible rows are reset; m_historyList keeps its entries, so the next
			// AddHistory shows them again.
			ClearHistory();
		}
		if (i_b_abnormal) {
			if( DungeonPlayerUtil.CheckAbnormal( AppDefine.ABNORMAL_STATE_ID_DARKNESS)){
				m_darknessWidget.color  = new Color( m_darknessSrcColor.r, m_darknessSrcColor.g, m_darknessSrcColor.b, 1f);
			}else{
				m_darknessWidget.color  = new Color( m_darknessSrcColor.r, m_darknessSrcColor.g, m_darknessSrcColor.b, 0f);
			}
		}
	}
	//クローズ
	public void Close()
	{
		StopAnimDarkness();
		m_menuListObj.SetActive(false);
		m_historyList.Clear();
		m_menuListItem.ResetItemList(0, true);
	}

	//履歴の追加
	public void AddHistory( BattleHistory i_history)
	{
		// The newest entry sits at index 0, so it gets the "win_item_base_new" sprite and the
		// label 1.
		m_historyList.Insert(0,i_history);
		m_menuListItem.ResetItemList(m_historyList.Count, true);
	}
	//履歴のクリア
	void ClearHistory()
	{
		m_menuListItem.ResetItemList(0, true);
	}
	
	//スクロール可能フラグの設定
	public void SetValidScroll(bool i_bScroll)
	{
		m_menuListItem.SetValidScroll( i_bScroll);
		m_menuListItem.SetScrollViewEnabled(i_bScroll);
	}

	//ダークネスアニメSTART
	public void PlayAnimDarknessIn(){
		m_darknessAnim.Play("HistoryStateDarknessIn");
	}
	//ダークネスアニメRESTART
	public void PlayAnimDarknessOut(){
		m_darknessAnim.Play("HistoryStateDarknessOut");
	}
	//ダークネスアニメSTOP
	public void StopAnimDarkness(){
		m_darknessAnim.Stop();
	}

	/////////////////
	//プライベート//
	/////////////////

	//バトル履歴の項目セットアップ
	void SetupHistoryItem( int i_position, GameObject i_obj, BattleHistory i_history)
	{
		i_obj.SetActive(false);
		i_obj.SetActive(true);

		//位置情報から見た目を変える
		if( i_position != 0){
			i_obj.transform.GetComponent<UISprite>().spriteName = "win_item_base";
		}else{
			i_obj.transform.GetComponent<UISprite>().spriteName = "win_item_base_new";
		}


		UILabel		hisNoLabel = i_obj.transform.FindChild("LabelNo").GetComponent<UILabel>();
		UILabel		hitLabel = i_obj.transform.FindChild("LabelHit").GetComponent<UILabel>();

		//バトル履歴の番号表示
		hisNoLabel.text = (String.Format("{0}", i_position+1));
		//攻撃回数表示
		hitLabel.text   = String.Empty + i_history.GetHitNum + "/" + i_history.GetGrazeNum; 
		
		//デッキのセットアップ
		for( int j=0; j<5; j++){
			// Rows must have children HisRune00 to HisRune04; deck entries past the fifth are not
			// shown.
			UISprite	hisRune    = i_obj.transform.FindChild( "HisRune0" + j).GetComponent<UISprite>();
			
			if( j < i_history.GetDeck.Count){
				//必要なものだけ表示
				hisRune.gameObject.SetActive( true);
				// Deck values start at 1; for example, a value of 3 shows "history_rune_02".
				hisRune.spriteName = "history_rune_0" + ( i_history.GetDeck[j] - 1);
			}else{
				hisRune.gameObject.SetActive( false);
			}
		}
	}

}
