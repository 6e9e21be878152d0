/*
 * Fades the alpha of the UIWidget on the same GameObject between two values over m_fadeTime
 * seconds, advancing once per frame in Update while the state is PLAYING.
 */
using UnityEngine;

/*
 @brief フェードアニメ
 */
public class FadeAnim : MonoBehaviour {
	public float m_fadeTime = 1f;

  // State
  public enum eState {
    STOP = 0,
    PLAYING,
  }

  eState m_state;
  float m_start;
	float m_end;
  float m_passedFadeTime;
	UIWidget m_widget;

  //初期化
	void Start() {
    m_state = eState.STOP;
		// Play writes to this widget, so Play must not run before Start.
		m_widget = gameObject.GetComponent<UIWidget>();
	}
	
	void Update() {
		if (m_state == eState.STOP) {
			return;
		}
  
    // 経過時間更新
    m_passedFadeTime += Time.deltaTime;
    // 0.0fから1.0fの変化量
    float alpha = Mathf.Clamp01(m_start + (m_end - m_start) * (m_passedFadeTime / m_fadeTime));

    // 更新終了チェック
    if(m_passedFadeTime >= m_fadeTime) {
      m_state = eState.STOP;
    }
	
		// Alpha grows linearly with elapsed time. For PlayOut with m_fadeTime 1, after 0.25 s the
		// alpha is 1 + (0 − 1) × 0.25 = 0.75. The clamp keeps the last, overshooting frame at the
		// end value, and that frame is still written here after the state has switched to STOP.
		m_widget.alpha = alpha;
  }
 
	// 一般再生 
	public void Play(float i_start, float i_end) {
    m_start = i_start;
		m_end   = i_end;
		m_widget.alpha = i_start;
    m_passedFadeTime = 0f;
   
    m_state = eState.PLAYING;
	}

  public void PlayIn() {
    Play(0f, 1f);
  }
  public void PlayOut() {
    Play(1f, 0f);
  }

  public bool IsPlaying() {
    return (m_state == eState.PLAYING) ? true : false;
  }
}
