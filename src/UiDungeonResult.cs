/*
 * Builds the result window shown when a dungeon run ends by clearing or retiring. Setup looks up
 * the labels, equipment slots, status icons, effect emitters and animation root under the given
 * root, hides the slots and icons, and closes the window. OpenResultWindow shows the root, resets
 * the buttons and fills the labels from GameManager's dungeon and user data. It then centres the
 * equipment icons according to their count and plays the clear or retire animation.
 * CloseResultWindow stops the effects and hides everything.
 */
using UnityEngine;

/// <summary>
/// クリア・リタイア時のリザルトウィンドウ
/// </summary>
public class UiDungeonResult : UiDungeonMenuBase
{
	// ラベル番号
	private static readonly int LABEL_DUNGEON_NAME
		= 0;
	/// <summary>
	/// Each label index is one more than the previous, starting at 0, so the indices follow the
	/// order of the Label_s paths in Setup.
	/// </summary>
	private static readonly int LABEL_DUNGEON_FLOOR
		= LABEL_DUNGEON_NAME + 1;
	private static readonly int LABEL_DUNGEON_RECORD
		= LABEL_DUNGEON_FLOOR + 1;
	private static readonly int LABEL_HP
		= LABEL_DUNGEON_RECORD + 1;
	private static readonly int LABEL_DEFENSE
		= LABEL_HP + 1;
	private static readonly int LABEL_ELEMENT01
		= LABEL_DEFENSE + 1;
	private static readonly int LABEL_ELEMENT02
		= LABEL_ELEMENT01 + 1;
	private static readonly int LABEL_ELEMENT03
		= LABEL_ELEMENT02 + 1;
	private static readonly int LABEL_ELEMENT04
		= LABEL_ELEMENT03 + 1;
	private static readonly int LABEL_ELEMENT05
		= LABEL_ELEMENT04 + 1;
	private static readonly int LABEL_EQUIP_EMPTY
		= LABEL_ELEMENT05 + 1;
	/// <summary>
	/// Works out to 11 and sets the size of m_label.
	/// </summary>
	private static readonly int LABEL_NUM
		= LABEL_EQUIP_EMPTY + 1;

	private GameObject m_root;
	private GameObject m_animRootObj;
	private GameObject m_clearObj;
	private GameObject m_retireObj;
	private Animation m_animResult;
	private EffectEmitterController2D m_emitterResult;
	private EffectEmitterController2D m_emitterResultBox;

	//装備の各アイコンの位置
	private Vector2[] EQUIP_POSITION_EVEN = new Vector2[]
	{
		new Vector2(-180.0f, 182.0f),
		new Vector2( -60.0f, 182.0f),
		new Vector2(  60.0f, 182.0f),
		new Vector2( 180.0f, 182.0f),
	};
	/// <summary>
	/// Slot x positions are 120 apart, all at y 182. The even table spans -180 to 180 for 2 or 4
	/// icons, and this table spans -240 to 240 for 1, 3 or 5, so each row is centred on x 0.
	/// </summary>
	private Vector2[] EQUIP_POSITION_ODD = new Vector2[]
	{
		new Vector2(-240.0f, 182.0f),
		new Vector2(-120.0f, 182.0f),
		new Vector2(   0.0f, 182.0f),
		new Vector2( 120.0f, 182.0f),
		new Vector2( 240.0f, 182.0f),
	};

	// data area
	private UILabel[] m_label = new UILabel[LABEL_NUM];
	/// <summary>
	/// SetupWindow fills the slots in order from index 0, one for each non-empty equipment id.
	/// </summary>
	private GameObject[] m_equipObj = new GameObject[AppDefine.LIMIT_FRAME_EQUIP_NUM];		// 装備 所持数
	/// <summary>
	/// Indexed by abnormal-state id, in the same way as GetAbnormalPreventParam(i).
	/// </summary>
	private GameObject[] m_statusIconObj = new GameObject[AppDefine.ABNORMAL_STATE_ID_NUM];	// ステータスアイコン


	/// <summary>
	/// 本体セットアップ
	/// </summary>
	public void Setup( GameObject i_rootObj )
	{
		//--------------------------
		// パーツセットアップ
		//--------------------------
		if( m_root == null )
		{
			// The root is looked up once, and later Setup calls reuse it.
			m_root = i_rootObj.transform.FindChild( "panel/Result/ResultWindow" ).gameObject;
		}

		string[] Label_s = new string[]{
			"TxtDungeonName",
			"TxtEndFloor",
			"TxtRecord",
			"Status/TxtHp",
			"Status/TxtDef",
			"Status/TxtEle01",
			"Status/TxtEle02",
			"Status/TxtEle03",
			"Status/TxtEle04",
			"Status/TxtEle05",
			"Equip/Empty",
		};

		// Unlike the other parts, the labels are looked up again on every Setup.
		for( int i = 0; i < Label_s.Length; i++ )
		{
			m_label[i] = m_root.transform.FindChild( Label_s[ i ] ).GetComponent<UILabel>();
		}

		string path = string.Empty;
		for( int i = 0; i < AppDefine.LIMIT_FRAME_EQUIP_NUM; i++ )
		{
			// i = 0 gives "Equip/Equip01", and i = 9 gives "Equip/Equip10".
			path = string.Format( "Equip/Equip{0:D2}", i + 1 );
			if( m_equipObj[ i ] == null )
			{
				m_equipObj[ i ] = m_root.transform.FindChild( path ).gameObject;
			}

			// Only SetupWindow switches slots on, so this is what hides slots left over from an
			// earlier result.
			m_equipObj[ i ].SetActive( false );
		}

		string[] StatusIcon_s = new string[]{
			"Status/IconPoison",
			"Status/IconPalsy",
			"Status/IconDarkness",
			"Status/IconSlow",
		};
		
		// The icon paths are indexed by abnormal-state id, so the order of StatusIcon_s must
		// follow those ids.
		for ( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++ )
		{
			if( m_statusIconObj[ i ] == null )
			{
				m_statusIconObj[ i ] = m_root.transform.FindChild( StatusIcon_s[ i ] ).gameObject;
			}

			// Like the slots, the icons are only switched on in SetupWindow and are hidden again
			// here.
			m_statusIconObj[ i ].SetActive( false );
		}

		if( m_emitterResult == null )
		{
			m_emitterResult = m_root.transform.FindChild( "Emitter/EmitterResult" ).gameObject.GetComponent<EffectEmitterController2D>();
		}
		if( m_emitterResultBox == null )
		{
			m_emitterResultBox = m_root.transform.FindChild( "Emitter/EmitterResultBox" ).gameObject.GetComponent<EffectEmitterController2D>();
		}

		if( m_animRootObj == null )
		{
			m_animRootObj = m_root.transform.FindChild( "Anm" ).gameObject;
			m_animResult  = m_animRootObj.transform.GetComponent<Animation>();
			m_clearObj    = m_animRootObj.transform.FindChild( "Clear" ).gameObject;
			m_retireObj   = m_animRootObj.transform.FindChild( "Retire" ).gameObject;
			// The animation root starts hidden, and PlayAnimResult shows it.
			m_animRootObj.SetActive( false );
		}

		//-----------------
		// 初期化
		//-----------------
		CloseResultWindow();
	}

	/// <summary>
	/// リザルトウィンドウ開く
	/// </summary>
	public void OpenResultWindow( bool i_isClear )
	{
		// The root is activated before the buttons and labels are set up and before the animation
		// plays.
		m_root.SetActive( true );
		SetupButton();
		SetupWindow( i_isClear );
		PlayAnimResult( i_isClear );
	}

	/// <summary>
	/// リザルトウィンドウ閉じる
	/// </summary>
	public void CloseResultWindow()
	{
		StopAnimResult();
		m_root.SetActive( false );
	}

	/// <summary>
	/// @brief ボタン初期化
	/// </summary>
	public override void SetupButton( int i_index = 0 )
	{
		// Clears the inherited button list, enables reactions and resets button state. i_index is
		// not used.
		ButtonList.Clear();

		SetValidButtonReaction( true, true );

		ResetButton();
	}

	/// <summary>
	/// リザルト情報セットアップ
	/// </summary>
	void SetupWindow( bool i_isClear )
	{
		//-------------------------
		// データ参照用変数
		//-------------------------
		DungeonDataInfo dungeonData = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;
		UserData userData           = ga.SingletonMono<GameManager>.instance.UserData;
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager>.instance;

		//-------------------------
		// テキスト書き換え
		//-------------------------
		// ダンジョン名
		m_label[ LABEL_DUNGEON_NAME ].text = dungeonData.GetDungeonGenerationData.DungeonData.m_dungeonName;
		// 到達階数
		m_label[ LABEL_DUNGEON_FLOOR ].text = string.Format( textDataManager.GetTextData( "d_0900" ).m_text, dungeonData.FloorNum );

		//=========================
		// 装備情報
		//=========================
		int equipCount = 0;	// 装備枠処理用

		ItemDataManager itemDataManager = ga.SingletonMono<ItemDataManager>.instance;
		// Zero ids are empty slots and are skipped, so filled equipment packs into slots from
		// index 0. For example, ids {0, 12, 0, 7} fill slots 0 and 1 and give equipCount 2.
		for( int i = 0; i < userData.EquipItemIdList.Length; i++ )
		{
			if( userData.EquipItemIdList[ i ] == 0 )
			{
				continue;
			}

			ItemData.Param item = itemDataManager.GetItemData( userData.EquipItemIdList[ i ] );

			GameObject eqipRoot = m_equipObj[ equipCount ];
			eqipRoot.SetActive( true );
			
			// アイコン表示
			GameObject icon = eqipRoot.transform.GetChild( 0 ).gameObject;
			// Child 0 of a slot is its icon, and child 1 is its name label.
			icon.SetActive( true );
			string spriteName = UiItemUtil.GetItemSpriteName( item );
			AppUtil.ChangeSprite( icon, spriteName );

			// 名前設定
			UILabel itemName = eqipRoot.transform.GetChild( 1 ).gameObject.GetComponent<UILabel>();
			itemName.text = item.m_name;

			equipCount++;
		}

		//装備していない場合のテキスト表示
		m_label[LABEL_EQUIP_EMPTY].gameObject.SetActive(equipCount == 0 ? true : false);

		// 装備情報アイコンの位置を決める
		SetupPositionForEquipIcon( equipCount );

		//=========================
		// ステータス
		//=========================
		m_label[ LABEL_HP ].text      = userData.HpMax.ToString();
		m_label[ LABEL_DEFENSE ].text = userData.Defence.ToString();

		// RuneDataArray is indexed by colour constant minus one, so the colour constants start at
		// 1.
		m_label[ LABEL_ELEMENT01 ].text = userData.RuneDataArray[ AppDefine.RUNE_COLOR_RED -1 ].Attack.ToString();
		m_label[ LABEL_ELEMENT02 ].text = userData.RuneDataArray[ AppDefine.RUNE_COLOR_BLUE-1 ].Attack.ToString();
		m_label[ LABEL_ELEMENT03 ].text = userData.RuneDataArray[ AppDefine.RUNE_COLOR_GREEN-1 ].Attack.ToString();;
		m_label[ LABEL_ELEMENT04 ].text = userData.RuneDataArray[ AppDefine.RUNE_COLOR_YELLOW-1 ].Attack.ToString();
		m_label[ LABEL_ELEMENT05 ].text = userData.RuneDataArray[ AppDefine.RUNE_COLOR_PERPLE-1 ].Attack.ToString();

		// 状態異常耐性の装備数を表示
		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++ )
		{
			// This loop only switches icons on; a value above zero shows that resistance's icon.
			if( userData.GetAbnormalPreventParam( i ) > 0 )
			{
				m_statusIconObj[ i ].SetActive( true );
			}
		}

		//=========================
		// ダンジョン情報
		//=========================
		string rec = "\n";
		string record = string.Empty;
		// Clear data is indexed by dungeon id - 1. On a clear, the run being shown is not yet
		// counted: a stored 3 shows 4 after a clear and stays 3 after a retire.
		int clearCount= ga.SingletonMono<GameManager>.instance.DungeonClearData[ dungeonData.DungeonId -1 ].ClearCount;

		if( i_isClear )
		{
			clearCount += 1;
		}

		// Four record lines joined by "\n": clear count, turns, battles and fever count.
		record += string.Format( textDataManager.GetTextData( "d_0901" ).m_text, clearCount );
		record += rec;
		record += string.Format( textDataManager.GetTextData( "d_0902" ).m_text, dungeonData.TurnNum );
		record += rec;
		record += string.Format( textDataManager.GetTextData( "d_0903" ).m_text, dungeonData.BattleNum );
		record += rec;
		record += string.Format( textDataManager.GetTextData( "d_0904" ).m_text, dungeonData.FeverNum );

		m_label[ LABEL_DUNGEON_RECORD ].text = record;
	}

	/// <summary>
	/// @brief 装備情報の場所セットアップ
	/// </summary>
	void SetupPositionForEquipIcon( int i_equipNum )
	{
		// With 0 the slots stay hidden and the empty text is shown instead. Counts above 5 leave
		// positions unchanged.
		if( i_equipNum == 0 )
		{
			return;
		}

		if( i_equipNum == 1 )
		{
			// One icon sits at x 0. Two use -60 and 60, three use -120, 0 and 120, and four or
			// five fill their whole table.
			m_equipObj[ 0 ].transform.localPosition = EQUIP_POSITION_ODD[ 2 ];
		}
		else if( i_equipNum == 2 )
		{
			m_equipObj[ 0 ].transform.localPosition = EQUIP_POSITION_EVEN[ 1 ];
			m_equipObj[ 1 ].transform.localPosition = EQUIP_POSITION_EVEN[ 2 ];
		}
		else if( i_equipNum == 3 )
		{
			m_equipObj[ 0 ].transform.localPosition = EQUIP_POSITION_ODD[ 1 ];
			m_equipObj[ 1 ].transform.localPosition = EQUIP_POSITION_ODD[ 2 ];
			m_equipObj[ 2 ].transform.localPosition = EQUIP_POSITION_ODD[ 3 ];
		}
		else if( i_equipNum == 4 )
		{
			m_equipObj[ 0 ].transform.localPosition = EQUIP_POSITION_EVEN[ 0 ];
			m_equipObj[ 1 ].transform.localPosition = EQUIP_POSITION_EVEN[ 1 ];
			m_equipObj[ 2 ].transform.localPosition = EQUIP_POSITION_EVEN[ 2 ];
			m_equipObj[ 3 ].transform.localPosition = EQUIP_POSITION_EVEN[ 3 ];
		}
		else if( i_equipNum == 5 )
		{
			m_equipObj[ 0 ].transform.localPosition = EQUIP_POSITION_ODD[ 0 ];
			m_equipObj[ 1 ].transform.localPosition = EQUIP_POSITION_ODD[ 1 ];
			m_equipObj[ 2 ].transform.localPosition = EQUIP_POSITION_ODD[ 2 ];
			m_equipObj[ 3 ].transform.localPosition = EQUIP_POSITION_ODD[ 3 ];
			m_equipObj[ 4 ].transform.localPosition = EQUIP_POSITION_ODD[ 4 ];
		}
	}






	void PlayAnimResult( bool i_bClear )
	{
		// The emitters play only on a clear, and only one of the Clear and Retire objects is
		// shown.
		if( i_bClear )
		{
			m_emitterResult.Play();
			m_emitterResultBox.Play();
		}

		m_animRootObj.SetActive( true );

		m_clearObj.gameObject.SetActive( i_bClear );
		m_retireObj.gameObject.SetActive( !i_bClear );

		m_animResult.Play();
	}
	
	void StopAnimResult()
	{
		// CloseResultWindow calls this, so Setup also leaves the effects stopped and the animation
		// root hidden.
		m_emitterResult.Stop( true );
		m_emitterResultBox.Stop( true );
		m_animResult.Stop();
		m_animRootObj.SetActive( false );
	}
}
