/*
 * Fills the dungeon menu's status panel from the current user data. Setup finds seven labels and
 * the abnormal-state icons by child name, then hides the icons and the panel. Update writes max
 * HP, defence and the attack of each of the five rune colours. It also switches on an icon for
 * each abnormal state whose prevent value is above zero.
 */
using UnityEngine;

public class UiDungeonMenuStatus
{
	/// <summary>
	/// Indexes into m_label; they follow the order of labelPathArray in Setup.
	/// </summary>
	private static readonly int LABEL_HP = 0;
	private static readonly int LABEL_DEFENSE = 1;
	private static readonly int LABEL_ELEMENT01 = 2;
	private static readonly int LABEL_ELEMENT02 = 3;
	private static readonly int LABEL_ELEMENT03 = 4;
	private static readonly int LABEL_ELEMENT04 = 5;
	private static readonly int LABEL_ELEMENT05 = 6;
	private static readonly int LABEL_NUM = 7;

	private GameObject m_root;
	private UILabel[] m_label = new UILabel[LABEL_NUM];
	private GameObject[] m_statusIconObj = new GameObject[AppDefine.ABNORMAL_STATE_ID_NUM];

	public UiDungeonMenuStatus()
	{
	}

	public void Setup( GameObject i_root )
	{
		m_root = i_root;

		string[] labelPathArray = new string[] {
			"TxtHp",
			"TxtDef",
			"TxtEle01",
			"TxtEle02",
			"TxtEle03",
			"TxtEle04",
			"TxtEle05",
		};
		for( int i = 0; i < labelPathArray.Length; i++ ) {
			m_label[i] = m_root.transform.FindChild( labelPathArray[i] ).GetComponent<UILabel>();
		}

		// One name per abnormal state id, in id order; ABNORMAL_STATE_ID_NUM must not exceed these
		// four entries.
		string[] IconPathArray = new string[] {
			"IconPoison",
			"IconPalsy",
			"IconDarkness",
			"IconSlow",
		};
		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++ ) {		// 異常状態耐性用のアイコンを作る
			// Icons are looked up only once, so a repeated Setup just hides them again.
			if( m_statusIconObj[i] == null ) {
				m_statusIconObj[i] = m_root.transform.FindChild( IconPathArray[i]).gameObject;
			}

			m_statusIconObj[i].SetActive( false );
		}

		SetVisible( false );
	}

	public void SetVisible( bool i_isVisible )
	{
		// Guards against calls made before Setup has stored a root.
		if( m_root == null ) {
			return;
		}

		m_root.SetActive( i_isVisible );
	}

	public void Update()
	{
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;

		// UI表示内容更新
		m_label[LABEL_HP].text        = userData.HpMax.ToString();
		m_label[LABEL_DEFENSE].text   = userData.Defence.ToString();
		// RuneDataArray is indexed by colour minus one, so rune colour constants count from 1.
		m_label[LABEL_ELEMENT01].text = userData.RuneDataArray[AppDefine.RUNE_COLOR_RED-1].Attack.ToString();
		m_label[LABEL_ELEMENT02].text = userData.RuneDataArray[AppDefine.RUNE_COLOR_BLUE-1].Attack.ToString();
		m_label[LABEL_ELEMENT03].text = userData.RuneDataArray[AppDefine.RUNE_COLOR_GREEN-1].Attack.ToString();
		m_label[LABEL_ELEMENT04].text = userData.RuneDataArray[AppDefine.RUNE_COLOR_YELLOW-1].Attack.ToString();
		m_label[LABEL_ELEMENT05].text = userData.RuneDataArray[AppDefine.RUNE_COLOR_PERPLE-1].Attack.ToString();
		// ステータス異常耐性能力

		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++ ) {
			// Icons are only turned on here; hiding them is left to Setup.
			if( userData.GetAbnormalPreventParam( i ) > 0 ) {
				m_statusIconObj[i].SetActive( true );
			}
		}
	}
}
