/*
 * Previews one of several effect prefabs, picked by index, under the "UI Root" object, with
 * on-screen PLAY and STOP buttons. Each update compares the chosen index with the one last built.
 * Only when they differ does it destroy the old instance, build the new one and find its emitter
 * controller, which the GUI buttons then drive.
 */
using UnityEngine;
using ga;

public class ParticleViewerMain : BaseMonoBehaviour {
	
	public GameObject[] m_effectObjPrefab;
	public int m_effectType;
		
	GameObject m_effectObj;
	EffectEmitterController2D m_efCtrl;
	/// <summary>
	/// Starts at -1 so that the first update with a valid index always builds an effect.
	/// </summary>
	int m_curEffectType = -1;
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void _Start () {
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	protected override void _Update () {
		
		if( m_effectType >= m_effectObjPrefab.Length )
		{
			Debug.Log( "INVAILD EFFECT TYPE:[" + m_effectType + "]" );
			return;
		}
		
		if( m_curEffectType != m_effectType )
		{
			// 作り直し
			Destroy( m_effectObj );
			m_effectObj = (GameObject)Instantiate( m_effectObjPrefab[m_effectType] );
			
			var parentObj = GameObject.Find("UI Root");
			// The prefab's local position is read before reparenting and written back afterwards,
			// so its own offset is kept relative to the new parent.
			var localPos = m_effectObj.transform.localPosition;
			m_effectObj.transform.parent = parentObj.transform;
			
			m_effectObj.transform.localPosition = localPos;
			m_effectObj.transform.localScale = new Vector3( 1, 1, 1 );
			
			m_efCtrl = m_effectObj.GetComponent<EffectEmitterController2D>();
			if( m_efCtrl == null )
			{
				m_efCtrl = m_effectObj.GetComponentInChildren<EffectEmitterController2D>();
			}
			m_curEffectType = m_effectType;
		}

		return;
	}
	
	/// <summary>
	/// ＧＵＩ表示部
	/// </summary>
	void OnGUI()
	{
		OnGUIEffect();
	}
	
	void OnGUIEffect()
	{
		if( m_efCtrl == null ) { return;	}
		
		// x and x2 both move by adW, so the STOP button spans 0.2 to 0.4 where PLAY spans 0 to
		// 0.2, with y fixed at 0.9 to 1.0.
		float x = 0f, x2 = 0.2f, y = 0.9f, y2 = 1.0f;
		float	adW	= 0.2f;
		
		Rect r = AppUtil.RectPercent( x, y, x2, y2 );
		if (GUI.Button(r,"PLAY"))
		{
			m_efCtrl.Play();
		}
		
		x += adW;
		x2 += adW;
		
		r = AppUtil.RectPercent( x, y, x2, y2 );
		if (GUI.Button(r,"STOP"))
		{
			m_efCtrl.Stop(false );
		}
	}
}
