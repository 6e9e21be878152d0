/*
 * Places each particle on the outline of an ellipse with radii m_size.x and m_size.y, at a random
 * angle. Its _Start turns on emitter-given directions, so each particle moves outward along that
 * same angle.
 */
using UnityEngine;

/// <summary>
/// 円エリアに発生.指定えりあから均等分布にばら蒔く.
/// </summary>
public class EffectEmitterCircle2D : EffectEmitter2D
{
	// サイズ
	public Vector2 m_size = new Vector2( 1.0f, 1.0f );

	// エミッタの移動角度
	private Vector3 m_dir = new Vector3( 0.0f, 0.0f, 0.0f );

	// =================================================
	protected override void _Start(){
		// エミッタにより移動方向が決まるように設定
		m_b_UseEmitterMoveDir = true;
	}

	// パーティクル初期位置を計算
	protected override Vector3 CalcStartPosition(){
		Vector3 v = new Vector3( 0.0f, 0.0f, 0.0f );

		// ﾗﾝﾀﾞﾑで0～360取得
		float angle = Random.Range( 0.0f, 360.0f );
		float radian = angle * Mathf.Deg2Rad;	// 角度をﾗｼﾞｱﾝへ変換
		
		// 移動方向ﾍﾞｸﾄﾙ作成
		m_dir.x	= Mathf.Cos( radian );
		m_dir.y	= Mathf.Sin( radian );

		v.x = m_dir.x * m_size.x;
		v.y = m_dir.y * m_size.y;

		return v;
	}

	// エミッタ外から指定する場合はこちらを使用する。
	protected override Vector3 CalcStartMoveDir(){
		// Returns the unit direction cached by the most recent CalcStartPosition, which
		// CreateParticle calls first. For example, angle 90 with size (2,1) gives position (0,1)
		// and direction (0,1).
		return m_dir;
	}
}
