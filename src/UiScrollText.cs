/*
 * Scrolls the text of a child label across a panel in a repeating cycle: it slides in from the
 * right, waits, drifts out to the left, then jumps back and starts again. Each state is a method
 * stored in m_update, which _Update calls while playing, and each state swaps in the next when it
 * finishes. Speeds are the panel's view width divided by a phase time, so phase lengths are
 * measured against the view width, not the text width.
 */
using UnityEngine;

public class UiScrollText : BaseMonoBehaviour {

	private delegate void UpdateDelegete();

	private UILabel label;					//文字のラベル
	private Vector3 startPos;				//文字の移動の開始の位置
	private float scrollViewSizeW;			//枠のサイズ
	private float textSizeW;				//文字のサイズ
	private float movedSpeed;				//移動スピード
	private float waitTimer;				//移動完了時の待機タイム

	private bool m_bPlay = false;			//再生フラグ
	private UpdateDelegete m_update;		//各状態の更新処理

	public float m_moveInTime  = 0.25f;		//文字が移動に掛かる時間 見切れている状態から見え始める瞬間
	public float m_moveOutTime = 10f; 		//見え始めてから見えなくなるまでの時間
	public float m_waitTime    = 2f; 		//移動完了してから動き始めるまでの待ち時間

	protected override void _Start () {
		scrollViewSizeW = base.gameObject.GetComponent<UIPanel>().GetViewSize().x;
		label = base.gameObject.GetComponentInChildren<UILabel>();
		// startPos is one view width to the right of the label's placed position; UpdateIn stops
		// at that placed position.
		startPos = label.transform.localPosition;
		startPos.x += scrollViewSizeW;
		// Placeholder text. SetText must not be called before this method has fetched the label.
		SetText("Scroll Text");
		Play();
	}
	
	protected override void _Update () {
		if (m_bPlay == false) return;
		m_update();
	}

	private void UpdateIn() {
		Vector2 pos = label.transform.localPosition;
		// Example: a view 400 wide with m_moveInTime 0.25 moves at 1600 units per second and
		// reaches the stop in a quarter second. There the position is clamped and the wait begins.
		pos.x -= movedSpeed * Time.deltaTime;
		if (pos.x <= startPos.x - scrollViewSizeW) {
			pos.x = startPos.x - scrollViewSizeW;
			waitTimer = m_waitTime;
			m_update = UpdateWait;
		}
		label.transform.localPosition = pos;
	}

	private void UpdateWait() {
		waitTimer -= Time.deltaTime;
		if (waitTimer > 0f) return;

		CalcMoveSpeed(m_moveOutTime);
		m_update = UpdateOut;
	}

	private void UpdateOut() {
		Vector2 pos = label.transform.localPosition;
		pos.x -= movedSpeed * Time.deltaTime;
		// The phase ends once the text's right edge passes the left stop, so longer text scrolls
		// for longer. At 400 wide with m_moveOutTime 10, the speed is 40 units per second.
		if (pos.x + textSizeW < startPos.x - scrollViewSizeW) {
			pos.x = startPos.x;
			CalcMoveSpeed(m_moveInTime);
			m_update = UpdateIn;
		}
		label.transform.localPosition = pos;
	}

	//--- Public ---
	//文字をセット
	public void SetText(string i_text) {
		label.text = i_text;
		// This is the label widget's width after the text is set; UpdateOut uses it to tell when
		// the text has fully left.
		textSizeW  = label.width;
	}

	//スクロールスタート
	public void Play() {
		// Restarts from the off-screen start position in the slide-in state.
		label.transform.localPosition = startPos;
		m_bPlay = true;
		CalcMoveSpeed(m_moveInTime);
		m_update = UpdateIn;
	}

	//ポーズ
	public void Pause() {
		// Keeps the position and the current state, so Resume continues from the same point.
		m_bPlay = false;
	}

	//レジューム
	public void Resume() {
		m_bPlay = true;
	}

	//移動スピードをセット
	private void CalcMoveSpeed(float i_moveSpeed) {
		// Times within 0.00001 of zero leave the previous speed in place, which avoids dividing by
		// zero.
		if (i_moveSpeed <= -0.00001f || i_moveSpeed >= 0.00001f) {
			movedSpeed = scrollViewSizeW / i_moveSpeed;
		}
	}
}
