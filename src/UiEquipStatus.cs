/*
 * Shows an equipment status panel. SetRoot finds seven text labels and the abnormal-state icons by
 * child name under a root object. SetStatus writes hit points, defence and five colour attack
 * values into the labels and shows or hides each icon. SetRoot must run before SetStatus, since
 * both arrays start with null elements.
 */
using UnityEngine;
using ga;

public class UiEquipStatus
{
	private static readonly int LABEL_HP = 0;
	private static readonly int LABEL_DEFENSE = 1;
	private static readonly int LABEL_ELEMENT01 = 2;
	private static readonly int LABEL_ELEMENT02 = 3;
	private static readonly int LABEL_ELEMENT03 = 4;
	private static readonly int LABEL_ELEMENT04 = 5;
	private static readonly int LABEL_ELEMENT05 = 6;
	/// <summary>
	/// Equals the number of child names in SetRoot; the LABEL_ constants are indices into m_label
	/// in that same order.
	/// </summary>
	private static readonly int LABEL_NUM = 7;

	private GameObject m_root = null;
	private UILabel[] m_label = new UILabel[LABEL_NUM];
	private GameObject[] m_abnormalIconObj = new GameObject[AppDefine.ABNORMAL_STATE_ID_NUM];

	public void SetRoot( GameObject i_root )
	{
		m_root = i_root;
		string[] name =
		{
			"TxtHp",
			"TxtDef",
			"TxtEle01",
			"TxtEle02",
			"TxtEle03",
			"TxtEle04",
			"TxtEle05",
		};
		for( int i = 0; i < name.Length; ++i )
		{
			m_label[i] = m_root.transform.FindChild(name[i]).GetComponent<UILabel>();
		}
		
		// Icons are stored in this order, so Abnormal[0] drives poison, [1] palsy, [2] darkness
		// and [3] slow.
		string[] iconName =
		{
			"IconPoison",
			"IconPalsy",
			"IconDarkness",
			"IconSlow"
		};
		for( int i = 0; i < iconName.Length; ++i )
		{
			m_abnormalIconObj[i] = m_root.transform.FindChild( iconName[i] ).gameObject;
		}
	}

	public void SetStatus( EquipMain.Status i_status )
	{
		m_label[LABEL_HP].text = string.Format( "{0}", i_status.Hp );
		m_label[LABEL_DEFENSE].text = string.Format( "{0}", i_status.Def );
		// Atk is indexed by each colour constant minus one.
		m_label[LABEL_ELEMENT01].text = string.Format( "{0}", i_status.Atk[AppDefine.RUNE_COLOR_RED - 1] );
		m_label[LABEL_ELEMENT02].text = string.Format( "{0}", i_status.Atk[AppDefine.RUNE_COLOR_BLUE - 1] );
		m_label[LABEL_ELEMENT03].text = string.Format( "{0}", i_status.Atk[AppDefine.RUNE_COLOR_GREEN - 1] );
		m_label[LABEL_ELEMENT04].text = string.Format( "{0}", i_status.Atk[AppDefine.RUNE_COLOR_YELLOW - 1] );
		m_label[LABEL_ELEMENT05].text = string.Format( "{0}", i_status.Atk[AppDefine.RUNE_COLOR_PERPLE - 1] );

		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; ++i )
		{
			// An icon is shown for any positive value and hidden for zero or below.
			m_abnormalIconObj[i].SetActive( i_status.Abnormal[i] > 0 );
		}
	}
}
