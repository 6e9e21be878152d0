/*
 * Places each new particle at a uniformly random point in an m_size rectangle centred on the
 * emitter. For example, size (4,2) gives x in -2..2 and y in -1..1.
 */
using UnityEngine;

/// <summary>
/// 長方形エリアに発生.指定えりあから均等分布にばら蒔く.
/// </summary>
public class EffectEmitterBox2D : EffectEmitter2D
{
	// エリアサイズ
	public Vector2 m_size = new Vector2( 1.0f, 1.0f );

	protected override void _Start(){

	}

	// パーティクル初期位置を計算
	protected override Vector3 CalcStartPosition(){
		Vector3 v = new Vector3( 0.0f, 0.0f, 0.0f );

		float offsetX = m_size.x / 2.0f;
		float offsetY = m_size.y / 2.0f;

		v.x = Random.Range( -offsetX, offsetX );
		v.y = Random.Range( -offsetY, offsetY );

		return v;
	}
}
