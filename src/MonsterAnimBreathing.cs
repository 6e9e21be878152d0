using UnityEngine;
using ga;


/// <summary>
/// モンスター待機呼吸アニメ 
/// </summary>
public class MonsterAnimBreathing : BaseMonoBehaviour
{
	/// <summary>
	/// 動き速度 
	/// </summary>
	public float m_moveSpeed = 2;
	/// <summary>
	/// 動く範囲
	/// </summary>
	public float m_heightRange = 3f;
	/// <summary>
	/// 拡縮の範囲
	/// </summary>
	public float m_scaleRange = 0.007f;
	/// <summary>
	/// 動きの細かさ.
	/// @param float	デフォルト1.0 0より大きければ大きいほど細かくなる
	/// @n 動き速度は変わらない
	/// </summary>
	public float m_moveShakeCount = 1f;
	/// <summary>
	/// 拡縮取るかどうか 
	/// </summary>
	public bool m_isUseScale = true;

	/// <summary>
	/// 時間.
	/// </summary>
	float m_timerTotal = 0f;
	/// <summary>
	/// Starts negative; the sign flips at each full cycle, so the object alternates rising and
	/// sinking.
	/// </summary>
	float m_sign = -1f;
	

	/// <summary>
	/// 初期拡縮
	/// </summary>
	Vector3 m_baseScale;
	/// <summary>
	/// 初期Y値
	/// </summary>
	float m_basePostionY;

	
	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
		m_timerTotal = 0f;
		m_basePostionY = transform.localPosition.y;
		m_baseScale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	protected override void _OnDestroy()
	{
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
		if (gameObject.activeSelf == false) return;

		m_timerTotal += Time.deltaTime;
		// Runs from 0 to 1 over m_moveSpeed seconds, so a larger value gives slower motion.
		float t = m_timerTotal/m_moveSpeed;		// 変化量.

		float moveY = 0f;
		// At the end of each cycle the timer restarts and the direction flips.
		if (t >= 1f)
		{
			t = 1f;
			m_timerTotal = 0f;
			m_sign*=-1f;
		}
		//----
		//上下の動き設定
		moveY = m_sign * (Mathf.Abs(Mathf.Sin(Mathf.PI*t*m_moveShakeCount)) * m_heightRange);
		// Y is rebuilt from the start value each frame, so the offset never builds up.
		transform.localPosition = new Vector3(transform.localPosition.x,m_basePostionY+moveY,transform.localPosition.z);

		//----
		// 拡縮取らない場合.
		if (m_isUseScale == false) return;

		//拡縮の設定
		float scale = 0;
		// Uses the same curve as the height, so the object scales with the same timing as it
		// moves.
		scale = m_sign * (Mathf.Abs(Mathf.Sin(Mathf.PI*t*m_moveShakeCount)) * m_scaleRange);
		// Only x and y are scaled; z keeps its start value.
		transform.localScale = new Vector3(m_baseScale.x + scale, m_baseScale.y + scale,m_baseScale.z);

	}
	
	/// <summary>
	/// 固定時間更新.
	/// </summary>
	protected override void _FixedUpdate()
	{
	}
	
	/// <summary>
	/// 後更新.
	/// </summary>
	protected override void _LateUpdate()
	{
	}

}
