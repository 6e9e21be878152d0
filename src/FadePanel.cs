/*
 * Drives a full-screen black or white sprite whose alpha ramps between opaque and transparent at
 * one over FadeTime per second. StartFadeIn and StartFadeOut set the start alpha and state, then
 * run one step at once. Update keeps stepping until the alpha reaches its end and the state
 * becomes FADE_FINISH. That state stays until EndFade resets it to NONE.
 */
using UnityEngine;

/*
 @brief 画面フェード処理制御クラス
 */
public class FadePanel : ga.SingletonMono<FadePanel> {
  //色
  public enum eFadeColor {
    BLACK,
    WHITE,
  }

  // State
  enum eState {
    NONE,
    FADE_IN,
    FADE_OUT,
    FADE_FINISH,
  }

	public UISprite m_sprite; //UIPanelそのものは変更できない為Spriteを使う

  //パネル情報
  eState      m_State;
  eFadeColor  m_FadeColor;
  float       m_Alpha    ;
  float       m_FadeTime = 1f ;

  //初期化
  void Start() {
    this.SetupColor();
  }

  void Update() {
    if (m_State == eState.NONE) {
      return;
    }

    // Step per frame: with FadeTime 2 and a 1/60 s frame, alpha moves about 0.0083, so a fade
    // takes about 120 frames.
    float l_value = Time.deltaTime / m_FadeTime;
    if (m_State == eState.FADE_IN) {
      //フェードイン中
      m_Alpha = Mathf.Clamp01(m_Alpha - l_value); //徐々に透明に
      if (m_Alpha <= 0f) {
        m_State = eState.FADE_FINISH;
      }
    }
    else if (m_State == eState.FADE_OUT) {
      //フェードアウト中
      m_Alpha = Mathf.Clamp01(m_Alpha + l_value); //徐々に濃く
      if (1f <= m_Alpha) {
        m_State = eState.FADE_FINISH;
      }
    }
    // Also runs in FADE_FINISH, so the sprite is repainted every frame until EndFade.
    this.SetupColor();
  }

  //フェード処理外部アクセス
  public eFadeColor FadeColor {
    set { m_FadeColor = value; }
    get { return m_FadeColor;  }
  }
  public float FadeTime {
    set { m_FadeTime = value;  }
    get { return m_FadeTime; }
  }
  //フェードイン開始
  public void StartFadeIn(float i_fadeTime = 1f) {
    m_FadeTime = i_fadeTime;
    m_Alpha = 1f;
    m_State = eState.FADE_IN;
    // Applies the first step and paints the sprite right away, instead of waiting for the next
    // frame.
    this.Update();
  }
  //フェードアウト開始
  public void StartFadeOut(float i_fadeTime = 1f) {
    m_FadeTime = i_fadeTime;
    m_Alpha = 0f;
    m_State = eState.FADE_OUT;
    this.Update();
  }

  //フェード処理が終了したか
  public bool IsEndFade() {
    // Both the finished and idle states count as ended, so this is also true before any fade has
    // started.
    return (m_State == eState.FADE_FINISH || m_State == eState.NONE);
  }

  //フェード処理中か
  public bool IsFade() {
    return (m_State == eState.FADE_IN || m_State == eState.FADE_OUT);
  }

  //フェード終了
  public void EndFade() {
    m_State = eState.NONE;
  }

  //パネル深度変更
  public void SetUIPanelDepthBetween2dAnd3d(){
    this.m_sprite.depth = -1000;
  }

  //パネル深度変更
  public void SetUIPanelDepthTopMost(){
    this.m_sprite.depth = 1000;
  }

  //パネル色調整
  private void SetupColor() {
    // A colour change made through FadeColor shows only when this next runs.
    if (m_FadeColor == eFadeColor.BLACK) {
      m_sprite.color = Color.black;
      m_sprite.alpha = m_Alpha;
    }
    else if (m_FadeColor == eFadeColor.WHITE) {
      m_sprite.color = Color.white;
      m_sprite.alpha = m_Alpha;
		}
	}

	// 透明度設定
	public void
	SetAlpha(float i_alpha)
	{
		// Writes the sprite directly without recolouring; a running fade continues from this value
		// on the next Update.
		m_Alpha = i_alpha;
		m_sprite.alpha = m_Alpha;
	}
}
