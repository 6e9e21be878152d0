/*
 * Gives a monster object an idle bob and a breathing scale, recomputed every frame from a recorded
 * base position and scale. Setup copies ranges and durations from display data, Initialize records
 * the current transform as the base, and Play or Stop switch the per-frame work in _Update. The
 * vertical offset is the absolute value of a half sine over m_upDownTime, with its sign flipped
 * each cycle, so the object alternately dips and rises. The scale rises and falls along one half
 * sine split between the expand and shrink times. Setting m_isUpdateBasePosition or m_isReset
 * makes the next frame re-record the base or snap back to it and stop.
 */
using UnityEngine;

/// <summary>
/// モンスターのアニメショーン.
/// </summary>
public class MonsterAnimation : BaseMonoBehaviour
{
    // 変数--------------------

    private float m_moveAnimTimeTotal = 0.0f;			 // 動きの集計
    private float m_scaleAnimExpandTimeTotal = 0.0f;	 // 拡大アニメの集計
    private float m_scaleAnimShrinksTimeTotal = 0.0f;	 // 縮小アニメの集計
    /// <summary>
    /// Origin for every frame's offsets and the target that Reset restores; only UpdateBasePosition
    /// writes it.
    /// </summary>
    private Vector3 m_baseScale;					 // オブジェクトのもとの大きさ
    private Vector3 m_basePosition;					 // オブジェクトのもとの位置


    // データ変数
    public float m_upDownTime = 2.0f;				// 上下にかける時間
    public float m_scaleExpandTime = 1.0f;			// 拡大にかける時間
    public float m_scaleShrinksTime = 1.0f;			// 縮小時にかける時間
    public int m_upDownRange = 3;					// 上下に動く範囲
    public float m_scaleRange = 0.006f;				// 拡大縮小での範囲
    public bool m_isPlay = false;					// 再生中
    public bool m_isReset = false;					// リセットをフラグ
    public bool m_isUpdateBasePosition = false;		// もとの位置を更新

    /// <summary>
    /// Starts at -1, so the first cycle moves downward; flipped each time a full m_upDownTime
    /// elapses.
    /// </summary>
    private float m_upDownSign = -1;				// 上下の符号　上下の往復ごとに反転する
    // スケールの符号
    private float m_scaleSign = 1;						




    /// <summary>
    /// Only logs; all real setup happens in Initialize and Setup.
    /// </summary>
    protected override void _Start()
    {
        Debug.Log("MonsterAnimation::_Start()");

    }

    /// <summary>
    /// モンスターのアニメショーンの初期化　
    /// </summary>
	public void Initialize()
	{
		// Clears flags and timers without moving the object, then takes its current position and
		// scale as the base.
		m_isReset = false;
        m_isPlay = false;						// 再生中
        m_isUpdateBasePosition = false;		    // もとの位置を更新


        m_moveAnimTimeTotal = 0.0f;				// 動きの集計
		m_scaleAnimExpandTimeTotal = 0.0f;  	// 拡大アニメの集計
		m_scaleAnimShrinksTimeTotal = 0.0f;			// 縮小アニメの集計

        // もとの位置を更新
        UpdateBasePosition();					


	}


    /// <summary>
    /// 現在のモンスターオブジェクトの位置と大きさを更新
    /// </summary>
	private void UpdateBasePosition()
    {
        m_basePosition = new Vector3(
            transform.localPosition.x,
            transform.localPosition.y,
            transform.localPosition.z);
        
        m_baseScale = new Vector3(
            transform.localScale.x,
            transform.localScale.y,
            transform.localScale.z);
    }


    /// <summary>
    /// リセットを行う
    /// 
    /// </summary>
    public void Reset()
    {
        Debug.Log("reset");

        // Also clears m_isPlay, so after a reset the monster stays still until Play is called
        // again.
        m_isReset = false;
        m_isPlay = false;						// 再生中
        m_isUpdateBasePosition = false;		    // もとの位置を更新

        m_moveAnimTimeTotal = 0.0f;				// 動きの集計
        m_scaleAnimExpandTimeTotal = 0.0f;  	// 拡大アニメの集計
        m_scaleAnimShrinksTimeTotal = 0.0f;			// 縮小アニメの集計

        //移動させたオブジェクトを初期位置に戻す
        transform.localPosition = m_basePosition;
        //大きさを初期大きさに戻す
        transform.localScale = m_baseScale;

	}

    /// <summary>
    /// アニメスタート
    /// </summary>
    public void Play()
    {
        m_isPlay = true;//再生
    }
    
	/// <summary>
	/// 停止
	/// </summary>
	public void  Stop()
	{
		m_isPlay = false;
    }


    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="i_monsterDispData">I モンスター disp data.</param>
    public void  Setup(MonsterDisplayData.Param i_monsterDispData)
	{
		// Copies settings only; timers and the recorded base are left unchanged.
		m_upDownRange      = i_monsterDispData.m_upDownRange;				// 上下に動く範囲
        m_upDownTime         = i_monsterDispData.m_upDownAnimTime;				// 上下にかける時間
        m_scaleRange       = i_monsterDispData.m_scaleRange;				// 拡大縮小での範囲
        m_scaleExpandTime    = i_monsterDispData.m_scaleExpandAnimTime;				// 拡大にかける時間
		m_scaleShrinksTime   = i_monsterDispData.m_scaleShrinksAnimTime;				// 縮小時にかける時間
	}

    /// <summary>
    /// 終了処理
    /// </summary>
    protected override void _OnDestroy()
    {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void _Update()
    {

        
        //もとの位置を更新
        if (m_isUpdateBasePosition == true)
		{
			// Records the current transform as the base, then Reset clears both flags and stops
			// playback, writing those same values back.
			UpdateBasePosition();
			Reset();
 
		}

		//リセットフラグがtrueのとき リセット処理
        if (m_isReset == true)
        {
            Reset();
        }

		//再生中フラグがfalse　ならば何もせずリターン
        if (m_isPlay == false)
        {
            // While stopped, the transform keeps its last animated offset unless Reset has
            // restored the base.
            return;
        }
        //アクティブがfalse　ならば何もせずリターン
        if(this.gameObject.activeSelf == false)
        {
            return;
        }

        //カレントの上下移動
        UpdateMoveAnimation();
		//カレントの拡大縮小
		UpdateScaleAnimation();
    }







		/// <summary>
		/// 移動のアニメーションを更新
        /// 
        /// 初端、終端で上下に加減速しているような動きにしたい時、
        /// sinカーブを使用すると楽に表現することが出来ます。
		/// </summary>
		private void UpdateMoveAnimation()
    {
		
			// 上下範囲０なら
	        if(m_upDownRange == 0) 
			{ return; } 

	        //上下アニメーション
	        //上下用集計タイムに経過時間を足す
		    m_moveAnimTimeTotal += Time.deltaTime;		
          

		    //経過割合
		    float rate = m_moveAnimTimeTotal / m_upDownTime;
		
		    //設定時間を過ぎたら終了処理
		    if(rate >= 1.0f)
		    {
			    // Example with m_upDownTime 2 and range 3: at 1 s rate is 0.5, sin(π/2) is 1 and y
			    // is -3; at 2 s rate clamps to 1, y is about 0 and the sign flips, so the next
			    // cycle peaks at +3.
			    rate = 1.0f;
                // リセット
		        m_moveAnimTimeTotal = 0.0f;
			    m_upDownSign = m_upDownSign * -1;
		    }

		
		    //sinは0を通るとき、符号が反転する
		    // 符号反転sinを絶対値にして
		    float y = m_upDownSign * ((Mathf.Abs(Mathf.Sin(Mathf.PI * rate))) * m_upDownRange);
		
		    //カレントをもとの位置＋上下の距離値で更新
		    transform.localPosition = new Vector3(m_basePosition.x,
		                 				     m_basePosition.y + y, 
		                 			    	 m_basePosition.z);
		}

		/// <summary>
		/// スケールのアニメーションを更新
        /// 
        ///
        /// 初端、終端で上下に加減速しているような動きにしたい時、
        /// sinカーブを使用すると楽に表現することが出来ます。
		/// </summary>
		private void UpdateScaleAnimation()
    {

	        // 拡大縮小範囲０なら
	        if(m_scaleRange == 0.0f) 
			{ return; }


	        //拡大アニメーション
	        //拡大をまで用集計タイムに経過時間を足す
	        m_scaleAnimExpandTimeTotal += Time.deltaTime;
		    
            //経過割合
		    float rate = m_scaleAnimExpandTimeTotal / m_scaleExpandTime / 2;// 1回の拡大だけで周期なので2で割る
		    // Expansion moves rate from 0 to 0.5 over m_scaleExpandTime, then rate2 adds 0 to 0.5
		    // over m_scaleShrinksTime; their sum runs 0 to 1, rising to the sine peak and back
		    // down.
		    float rate2 = 0.0f;
		    // 終了とする割合
		    if(rate >= 0.5f)
		    {
			    rate = 0.5f;
                //縮小アニメーション
                //拡大から縮小まで用集計タイムに経過時間を足す
                m_scaleAnimShrinksTimeTotal += Time.deltaTime;
								
                //経過割合
				rate2 = m_scaleAnimShrinksTimeTotal / m_scaleShrinksTime / 2;// 1回の拡大だけで周期なので2で割る

				// 終了とする割合
				if(rate2 >= 0.5f)
				{
					// At this point rate + rate2 is 1 and the sine is about 0, so both timers
					// restart from the base scale without a jump.
					rate2 = 0.5f;
					// リセット
					m_scaleAnimExpandTimeTotal = 0.0f;
					m_scaleAnimShrinksTimeTotal = 0.0f;
				}
		    }

		    //sinは0を通るとき、符号が反転する
		    // 符号反転sinを絶対値にして
		    float x = m_scaleSign * ((Mathf.Abs(Mathf.Sin(Mathf.PI * (rate + rate2))) * m_scaleRange));
	
		    // With range 0.006 and expand time 1, at 0.5 s rate is 0.25 and x is about 0.0042; z
		    // keeps the base so only x and y scale.
		    Vector3 scale = new Vector3(m_baseScale.x + x, 
											   m_baseScale.y + x, 
											   m_baseScale.z);

		    //カレントをもとの大きさ＋拡大縮小の値で更新
		    transform.localScale = scale;
		}



    protected override void _FixedUpdate()
    {
    }

    protected override void _LateUpdate()
    {
    }



    /// <summary>
    /// Returns a multi-line text of the recorded base transform and the current range and time
    /// settings.
    /// </summary>
    public string AddOutPutConsoleData()
    {
        string outData = string.Empty;

        outData = "\nposition:" + m_basePosition + "\nscale:" + m_baseScale
            + "\nm_scaleRange:" + m_scaleRange + "\nm_scaleExpandTime:"
            + m_scaleExpandTime + "\nm_scaleShrinksTime:" + m_scaleShrinksTime
            + "\nm_upDownTime:" + m_upDownTime + "\nm_upDownRange:" + m_upDownRange + "\n"
            ;
        return outData;

    }
}
