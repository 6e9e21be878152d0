/*
 * Places each particle at a random x within m_width centred on the emitter, with y and z at 0. A
 * width of 100 gives x in -50..50.
 */
using UnityEngine;

/// <summary>
/// 線エリアに発生、全体に放出する場合はEmitterは使用しない事
/// </summary>
public class EffectEmitterLine2D : EffectEmitter2D
{
	// サイズ(横)
	public float m_width = 100.0f;
	
	// パーティクル初期位置を計算
	protected override Vector3 CalcStartPosition(){
		// 横の幅
		float width = m_width * 0.5f;
		
		Vector3 v = new Vector3();
		v = Vector3.zero;
		v.x = Random.Range ( -width, width );
		return v;
	}
}
