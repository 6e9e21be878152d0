/*
 * Animates a UISprite's fill amount as a health gauge. Setup locates the sprite. Set shows a value
 * instantly and stores the maximum, and Play starts a timed change that _Update advances every
 * frame until it reaches the target. Setup must run before Set or Play, and Set before Play,
 * because m_max is assigned only in Set.
 */
using UnityEngine;

/// <summary>
/// uiHPゲージ.
/// </summary>
public class UiHpGauge : BaseMonoBehaviour 
{
	/// <summary>
	/// An empty path uses the UISprite on this object, and any other value is looked up with
	/// GameObject.Find.
	/// </summary>
	public string m_ObjectPath = string.Empty;
	
	private UISprite m_sprite;
	/// <summary>
	/// The smallest fill shown while the target value is above zero.
	/// </summary>
	private float m_minSize = 0.03f;
	
	private int m_add;
	private int m_start;
	private int m_target;
	private int m_max;

	private float m_moveTime = 1.0f;
	private float m_passTime;
	
	private bool m_bPlaying;
	
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		if( this.m_ObjectPath.Equals(string.Empty) )
		{
			this.m_sprite = base.gameObject.GetComponent<UISprite>();
		}
		else
		{
			this.m_sprite = GameObject.Find(this.m_ObjectPath).GetComponent<UISprite>();
		}
	}
	
	/// <summary>
	/// 移動時間プロパティー
	/// </summary>
	public float MoveTime
	{
		get { return this.m_moveTime; }
		set { this.m_moveTime = value; }
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	protected override void _Start()
	{}
	
	/// <summary>
	/// 更新
	/// </summary>
	protected override void _Update()
	{
		if( this.m_bPlaying == false )
			return;
		
		this.m_passTime += Time.deltaTime;
		
		// When m_moveTime is zero or negative, the fill jumps straight to the target.
		float amount = this.m_target;
		if( this.m_moveTime > 0f )
		{
			// The value moves linearly over time. For example, start 100, next 40 (add -60),
			// moveTime 1 and passTime 0.5 give 100 - 30 = 70.
			amount = this.m_start + ( this.m_add*( this.m_passTime/this.m_moveTime ) );
		}
		
		if( this.m_add >= 0 )
		{
			// The int cast truncates toward zero. Once the target is reached or passed, the value
			// is clamped to the target and playback stops.
			if( (int)amount >= this.m_target )
			{
				amount = this.m_target;
				this.m_bPlaying = false;
			}
		}
		else
		{
			if( (int)amount <= this.m_target )
			{
				amount = this.m_target;
				this.m_bPlaying = false;
			}
		}
		
		// The value is divided by the m_max stored by Set.
		this.m_sprite.fillAmount = amount/this.m_max;
		
		// num equals the target value. For a positive target, a tiny fill is raised to m_minSize:
		// with max 1000 and target 10, 0.01 becomes 0.03. A target of 0 can still empty the gauge.
		float num = (float)this.m_start + (float)this.m_add;
		if( num > 0f && this.m_sprite.fillAmount < this.m_minSize )
			this.m_sprite.fillAmount = this.m_minSize;
	}
	
	/// <summary>
	/// セット
	/// </summary>
	public void Set(int i_current, int i_max)
	{
		// Shows the value immediately and stops any running animation.
		this.m_sprite.fillAmount = (float)i_current/(float)i_max;
		this.m_max = i_max;
		this.m_bPlaying = false;
	}
	
	/// <summary>
	/// プレイ
	/// </summary>
	public void Play(int i_prev, int i_next)
	{
		this.m_target = i_next;
		this.m_start = i_prev;
		// The sign of m_add sets the direction that _Update uses for its stop test.
		this.m_add = i_next - i_prev;
		this.m_passTime = 0f;
		this.m_bPlaying = true;
	}
	
	/// <summary>
	/// プレイ中プロパティー
	/// </summary>
	public bool IsPlaying { get { return this.m_bPlaying; } }
	
	/// <summary>
	/// 最小サイズプロパティー
	/// </summary>
	public float MinSize { set { this.m_minSize = value; } }
}
