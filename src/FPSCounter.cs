/*
 * Shows a frame-rate readout as a GUI label. _Update sums one rate sample per frame, and once
 * m_updateInterval has run down it writes their average into fpsString and starts a new window.
 * OnGUI draws whatever fpsString last held, in a rect built by AppUtil.RectPercent at the origin.
 */
using UnityEngine;

public class FPSCounter : BaseMonoBehaviour
{
    //----------------------------------------
    //パブリック変数.
    //----------------------------------------
    ///FPS描画用の文字列.
    private string fpsString;
    ///FPS更新間隔[秒].
    public float m_updateInterval = 1.0f;
    
    //----------------------------------------
    //プライベート変数.
    //----------------------------------------
    ///経過時間.
	private float accumulated = 0f;
    ///次回更新までの残り時間.
    private float timeUntilNextInterval;
    ///フレーム数.
    private int numFrame;

    /**
     * 初期化.
     */
	protected override void _Start()
    {
        // The countdown starts full, so the first readout appears only after one whole interval;
        // until then OnGUI draws an empty label.
        this.timeUntilNextInterval = this.m_updateInterval;
        this.fpsString = string.Empty;
    }

    //--------------------------------------------------------------
    // 開放.
    //--------------------------------------------------------------
    protected override void _OnDestroy()
    {
    }

    //--------------------------------------------------------------
    //更新処理.
    //--------------------------------------------------------------
    protected override void _Update()
    {
        if (!this.enabled)
        {
            return;
        }

        this.timeUntilNextInterval -= Time.deltaTime;
        // Each frame adds its own rate, scaled by timeScale, so the readout is the mean of
        // per-frame rates rather than frames divided by time. Example: 50 frames of 0.02 s at
        // timeScale 1 each add 50, giving 2500 / 50 = 50.
        this.accumulated          += Time.timeScale / Time.deltaTime;
        this.numFrame++;

        // Overshoot past zero is dropped, because the reset below assigns a full interval instead
        // of adding one.
        if (0f >= this.timeUntilNextInterval)
        {
            //描画用文字列更新.
            float value = this.accumulated / this.numFrame;
            // F2 keeps two decimals, as in "FPS:59.94".
            string strFPS = string.Format("FPS:{0:F2}", value);
            this.fpsString             = strFPS;

            //計測用初期化.
            this.timeUntilNextInterval = this.m_updateInterval;
            // Clearing both sums makes each readout average only its own window.
            this.accumulated           = 0f;
            this.numFrame              = 0;
        }
    }

    protected override void _FixedUpdate()
    {
    }

    /**
     * 描画後.
     */
    protected override void _LateUpdate()
    {
    }

    //--------------------------------------------------------------
    // Call on Interface.
    //--------------------------------------------------------------
    /**
     * 表示.
     */
    private void OnGUI()
    {
        if (!this.enabled)
        {
            return;
        }

        //Local variables.
		float x      = 0f;
		float width  = 0.2f;
		float y      = 0f;
		float height = 0.1f;

        //座標計算.
		Rect rect = AppUtil.RectPercent( x, y, width, height );

		// The label is redrawn on every GUI call with the last computed string, not only when it
		// changes.
		GUI.Label( rect, this.fpsString );
    }
};
