/*
 * Starts and stops a set of EffectEmitter2D components together. Play enables and resets each
 * emitter, and Stop disables them. If m_endTime is positive, Update counts it down after Play and
 * calls Stop when it runs out; otherwise playing lasts until Stop. Stop(true) also destroys every
 * direct child of this object.
 */
using UnityEngine;

public class EffectEmitterController2D : MonoBehaviour
{
	// パーティクル発生エミッタ
	public EffectEmitter2D[] 	m_emitter;

	// 再生中かどうか
	private bool 				m_bPlaying = true;

	// Play が呼ばれたかどうか
	private bool 				m_bPlayRequested = false;

	// 再生終了時間
	public float	m_endTime;
	private float 	m_endTimeCounter;

	// =====================================================================
	// override

	// Use this for initialization
	void Start ()
	{
		// Unless Play ran before Start, the emitters are disabled here, so the effect stays idle
		// until Play is called.
		if( !m_bPlayRequested ){
			Stop();
		}
	}
	
	// Update is called once per frame
	void Update (){
		if( !m_bPlaying ){
			return;
		}

		if( m_endTime > 0 ){
			// 終了タイマー処理
			if( m_endTimeCounter > 0 ){
				m_endTimeCounter -= Time.deltaTime;
			}
			
			if( m_endTimeCounter <= 0 ){
				Stop();
				return;
			}
		}
	}

	// =====================================================================
// 制御
	public void Play(){
		if( m_bPlaying && m_bPlayRequested ){
			return;	// 現在再生中
		}

		m_bPlaying 		= true;
		m_bPlayRequested = true;
		
		m_endTimeCounter = m_endTime;	

		//	各エミッタ再生
		foreach( EffectEmitter2D emit in m_emitter ){
			emit.enabled 	= true;
			emit.Reset();
		}
	}
	
	public void Stop( bool i_bClear = false ){

		if( m_bPlaying ){
			//	各エミッタ終了
			foreach( EffectEmitter2D emit in m_emitter ){
				emit.enabled = false;
			}
	
			m_bPlaying = false;
		}

		if( i_bClear ){
			// パーティクルを消す
			ClearParticle();
		}
	}
	
	
	// =====================================================================
//	プロパティ
	public bool IsPlaying{
		get{ return m_bPlaying; }
	}

	public bool IsCreateParticle{
		// パーティクルを作成中であるかどうか
		get{	
				if( !m_bPlaying ){	return false;	}

				if( m_endTime <= 0 ){ return false; }

				return (m_endTimeCounter > 0) ? true : false; 
		} 
	}

	// =====================================================================
	// private

	// パーティクルの削除
	private void ClearParticle(){
		
		while( transform.childCount > 0 ){
			Transform child = transform.GetChild( 0 );
			// Destroy only takes effect at the end of the frame. The child is detached first so
			// childCount drops and the loop can end.
			child.parent = null;
			Destroy( child.gameObject );
		}
	}
}
