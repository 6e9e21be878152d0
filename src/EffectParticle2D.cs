/*
 * Drives one spawned particle that carries a UISprite. _Start picks a random alpha, fade time,
 * base scale, scale time and speed from the configured ranges. Each update moves the particle
 * along m_moveDir, fades alpha linearly to 0, and scales the sprite from m_moveStart toward
 * m_moveEnd. Once alpha reaches 0 the particle destroys its own GameObject. The emitter sets the
 * direction through SetupMoveDir or SetMoveDir.
 */
using UnityEngine;

/// <summary>
/// エフェクトプレハブにつける
/// </summary>
public class EffectParticle2D : BaseMonoBehaviour
{
	[System.Serializable]
	public class Move{
		public float m_speedRangeMin = 0;
		public float m_speedRangeMax = 0;
		
		public float m_moveAngle	= 0;
	}
	public Move m_move = new Move();
	private float m_moveSpeed = 60;
	
	private Vector3 m_moveDir = new Vector3( 0.0f, 0.0f, 0.0f );

	[System.Serializable]
	public class Alpha{
		public float m_alphaRangeMin = 0;
		public float m_alphaRangeMax = 0;
		public float m_timeRangeMin = 0;
		public float m_timeRangeMax = 0;
	}
	public Alpha m_alpha = new Alpha();

	[System.Serializable]
	public class Scale{
		public float m_baseRangeMin = 1.0f;
		public float m_baseRangeMax = 1.0f;
		
		public float m_timeRangeMin = 0.0f;
		public float m_timeRangeMax = 0.0f;
		
		public float m_moveStart = 1.0f;
		public float m_moveEnd	= 1.0f;

	}
	public Scale m_scale = new Scale();
	private float m_scaleBase 		= 1.0f;
	private UISprite	m_sprite	= null;
	
	private float m_alphaBase 	= 0;
	private float m_alphaTime 	= 0;
	private float m_alphaTargetTime	= 0;

	private float m_scaleTime 	= 0;
	private float m_scaleTargetTime = 0;
	
	private int m_baseSizeW = 0;
	private int m_baseSizeH = 0;

	protected override void _Start(){
		UISprite sprite = gameObject.GetComponent<UISprite>();
		m_sprite = sprite;

		float alpha = Random.Range( m_alpha.m_alphaRangeMin, m_alpha.m_alphaRangeMax );
		sprite.alpha = alpha;
		m_alphaBase = alpha;

		m_alphaTargetTime = Random.Range( m_alpha.m_timeRangeMin, m_alpha.m_timeRangeMax );
		
		m_scaleBase 	= Random.Range( m_scale.m_baseRangeMin, m_scale.m_baseRangeMax );
		
		m_baseSizeW = sprite.width;
		m_baseSizeH = sprite.height;

		m_scaleTargetTime = Random.Range( m_scale.m_timeRangeMin, m_scale.m_timeRangeMax );
		
		// Width and height are truncated to int from the sprite size captured above. Every later
		// scale step is therefore relative to the original size, not to the previous frame.
		sprite.width 	= (int)( m_baseSizeW * m_scaleBase * m_scale.m_moveStart );
		sprite.height	= (int)( m_baseSizeH * m_scaleBase * m_scale.m_moveStart );
		
		m_moveSpeed = Random.Range( m_move.m_speedRangeMin, m_move.m_speedRangeMax );
		// The picked speed is scaled by 60 and later multiplied by deltaTime. A speed of 1
		// therefore moves about 1 unit per frame at 60 frames per second.
		m_moveSpeed *= 60.0f;
	}
	
	// Update is called once per frame
	protected override void _Update(){
		
		// 移動
		Vector3 pos = transform.localPosition;
		pos.x += m_moveSpeed * m_moveDir.x * Time.deltaTime;
		pos.y += m_moveSpeed * m_moveDir.y * Time.deltaTime;
		transform.localPosition = pos;
		
		// Alpha
		float alpha = m_alphaBase - m_alphaBase * ( m_alphaTargetTime > 0 ? m_alphaTime / m_alphaTargetTime : 1.0f );
		m_sprite.alpha = alpha;
		m_alphaTime += Time.deltaTime;
		if( m_alphaTime > m_alphaTargetTime ){
			m_alphaTime = m_alphaTargetTime;
		}
		
		// Scale
		float moveWidth = m_scale.m_moveStart + ( m_scale.m_moveEnd - m_scale.m_moveStart) * ( m_scaleTargetTime > 0 ? m_scaleTime / m_scaleTargetTime : 1.0f );
		
		m_sprite.width 	= (int)( m_baseSizeW * m_scaleBase * moveWidth );
		m_sprite.height	= (int)( m_baseSizeH * m_scaleBase * moveWidth );
		m_scaleTime += Time.deltaTime;
		if( m_scaleTime > m_scaleTargetTime ){
			m_scaleTime = m_scaleTargetTime;
		}

		// 消すかどうか
		if( IsDisAppear() ){
			DisAppear();
		}
	}
	
	// 移動角度のセット
	public void SetupMoveDir(){
		
		float angle = m_move.m_moveAngle * Mathf.Deg2Rad;	// 角度をﾗｼﾞｱﾝへ変換
		
		// 移動方向ﾍﾞｸﾄﾙ作成
		m_moveDir.x	= Mathf.Cos( angle );
		m_moveDir.y	= Mathf.Sin( angle );
	}

	// エミッタで作ったものを代入する場合使用
	public void SetMoveDir( Vector3 i_moveDir ){
		// The vector is used as given, not normalized, so its length multiplies the speed.
		m_moveDir = i_moveDir;
	}

	// 表示終了
	protected virtual bool IsDisAppear(){
		if( m_sprite.alpha <= 0 ){
			return true;
		}

		return false;
	}

	// 表示終了
	public virtual void DisAppear(){
		Destroy( this.gameObject );
	}
}
