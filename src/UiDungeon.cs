/*
 * Finds and caches the dungeon screen's UI objects under a UI root, gives access to them, and
 * refreshes the floor label. Setup must run before the other methods. It looks up the move panel,
 * the minimap under it and the two floor labels by child path, filling only fields that are still
 * null. UpdateFloorLabel writes the current dungeon's name and a formatted floor number taken from
 * the game manager's dungeon data.
 */
using UnityEngine;

//-------------------------------------------
// UiDungeon クラス
// ダンジョン内のUI関係のスクリプト
//-------------------------------------------
public class UiDungeon
{
	// キャッシュ情報
	private GameObject 	m_uiMoveRootObj;		// 移動 UI親オブジェクト
	private GameObject 	m_uiMiniMapRootObj;		// ミニマップUIオブジェクト
	private GameObject	m_floorLabelObj;		// フロアラベルオブジェクト
	private UILabel		m_currentDungeonNameLabel;		// 現在の階層の階層名ラベル
	private UILabel		m_currentFloorNumLabel;			// 現在の階数ラベル

	//-------------------------------------------
	// コンストラクタ
	public UiDungeon()
	{
	
	}
	//-------------------------------------------

	//-------------------------------------------
	// Setup
	// i_uiRootObj 	: uiRootオブジェクト
	public void Setup( GameObject i_uiRootObj )
	{
		// ui_move
		if ( m_uiMoveRootObj == null ) m_uiMoveRootObj = i_uiRootObj.transform.FindChild( "panel/Move" ).gameObject;
		
		// ui_MiniMap
		if ( m_uiMiniMapRootObj == null ) m_uiMiniMapRootObj = m_uiMoveRootObj.transform.FindChild( "MapTips" ).gameObject;

		// ui_FloorLabel
		if ( m_floorLabelObj == null )
		{
			// The two labels are looked up only when the floor label object is first found, so a
			// later Setup does not repeat those lookups.
			m_floorLabelObj = m_uiMoveRootObj.transform.FindChild( "Parts/FloorNo" ).gameObject;
			if ( m_currentDungeonNameLabel == null ) m_currentDungeonNameLabel = m_floorLabelObj.transform.FindChild( "TxtFloorName" ).GetComponent<UILabel>();
			if ( m_currentFloorNumLabel == null ) m_currentFloorNumLabel = m_floorLabelObj.transform.FindChild( "TxtFloorNo" ).GetComponent<UILabel>();
		}
	}
	//-------------------------------------------

	//-------------------------------------------
	// 移動部分のUIのルートオブジェクトを取得
	public GameObject GetUiMoveRootObj()
	{
		return m_uiMoveRootObj;
	}
	
	// ミニマップのUIのルートオブジェクトを取得
	public GameObject GetUiMiniMapRootObj()
	{
		return m_uiMiniMapRootObj;
	}
	
	// ミニマップのアクティブを設定
	public void SetActiveMiniMap( bool i_flag )
	{
		// Before Setup has found the minimap, this call does nothing and IsActiveMiniMap reports
		// false.
		if ( m_uiMiniMapRootObj == null ) return;
		m_uiMiniMapRootObj.SetActive( i_flag );
	}
	
	// ミニマップのアクティブ判定
	public bool IsActiveMiniMap()
	{
		if ( m_uiMiniMapRootObj == null	) return false;
		// activeSelf is this object's own flag, not whether a parent object hides it.
		return m_uiMiniMapRootObj.activeSelf;
	}
	//-------------------------------------------
	
	//-------------------------------------------
	// FloorLabelの更新
	public void UpdateFloorLabel()
	{
		// This depends on Setup having found both labels first.
		DungeonDataInfo	dungeonDataInfo = GameManager.instance.DungeonDataInfo;
		DungeonData.Param dungeonData	= dungeonDataInfo.GetDungeonGenerationData.DungeonData;
		m_currentDungeonNameLabel.text	= dungeonData.m_dungeonName;
		// The text entry is used as a format string, with the floor number as its first argument.
		m_currentFloorNumLabel.text		= string.Format ( TextDataManager.instance.GetTextData( "d_0800" ).m_text, dungeonDataInfo.FloorNum );
	}
	//-------------------------------------------
}
