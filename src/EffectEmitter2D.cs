/*
 * Spawns copies of m_particlePrefab as children of this object on a timer. After an optional start
 * delay, it creates m_appearNum particles every m_interval seconds. Each particle's local position
 * comes from CalcStartPosition. When m_b_UseEmitterMoveDir is set, its direction comes from
 * CalcStartMoveDir instead. Subclasses override both methods, and Reset restarts the delay and
 * interval cycle.
 */
using UnityEngine;

/// <summary>
/// パーティクル発生source.
/// エフェクト毎にカスタマイズして使用する
///  下にパーティクルの雛形を設定しておくこと。
/// </summary>
public class EffectEmitter2D : BaseMonoBehaviour
{
	// 発生するプレハブ
	public GameObject m_particlePrefab;

	// 発生間隔
	public float m_interval = 1.0f;
	// 発生待ち
	protected float m_intervalCounter = 0.0f;
	
	// 発生内容
	public int m_appearNum = 1;

	// 出現開始までの時間
	public float m_startTime;
	// 開始までの残り時間
	protected float m_startTimeCounter;

	protected bool m_b_UseEmitterMoveDir = false;
	
	// まとめて出現したかどうか
	protected bool m_b_Appear = false;

	// =================================================
	protected override void _Start(){

	}

	// =================================================
	// update
	protected override void _Update(){

		// The start delay is set only by Reset, which copies m_startTime here. Until Reset runs
		// this counter stays 0, so emission begins on the first update.
		if( m_startTimeCounter > 0 ){
			m_startTimeCounter -= Time.deltaTime;
			return;
		}

		m_intervalCounter -= Time.deltaTime;

		// m_intervalCounter starts at 0, so the first burst comes on the first frame after the
		// delay. For example, interval 1.0 and appearNum 3 give 3 particles at once, then 3 more
		// about every second.
		if( m_intervalCounter <= 0 ){
			
			for( int i = 0;i < m_appearNum; ++i ){
				CreateParticle();
			}
			
			m_intervalCounter = m_interval;
		}
	}

	// パーティクル作成
	protected GameObject CreateParticle(){
		GameObject gameObject = Instantiate( m_particlePrefab ) as GameObject;
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		
		gameObject.transform.localPosition = CalcStartPosition();
		// 移動角度のセット
		gameObject.GetComponent<EffectParticle2D>().SetupMoveDir();

		if( m_b_UseEmitterMoveDir )
		{
			// 型はparticle2dにすること。
			gameObject.GetComponent<EffectParticle2D>().SetMoveDir( CalcStartMoveDir() );
		}
		
		return gameObject;
	}


	// パーティクル初期位置を計算
	protected virtual Vector3 CalcStartPosition(){
		return Vector3.zero;
	}

	// エミッタ外から指定する場合はこちらを使用する。
	protected virtual Vector3 CalcStartMoveDir(){
		return Vector3.zero;
	}


	// 再生開始(特に再生するとかはない。
	public virtual void Reset(){

		m_intervalCounter = 0;
		m_startTimeCounter = m_startTime;
	}
}
