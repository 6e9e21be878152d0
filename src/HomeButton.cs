/*
 * Tracks a row of home-screen buttons and turns the first one clicked in a frame into a new screen
 * state. The clicked button is greyed out and the previously picked one is restored. _Start must
 * run before the other members, because it fills m_button from the scene by name. Red notice marks
 * on the buttons blink in step: each newly shown mark copies the animation time of one reference
 * button, m_redMarkAnimButton, which is re-chosen or cleared when marks are hidden.
 */
using UnityEngine;

public class HomeButton : BaseMonoBehaviour {
	
	//============================================================================================================
	//メンバ変数:
	//============================================================================================================

	//フィールド
	private CommonButton[] m_button;
	private CommonButton m_prevClickedButton;
	private CommonButton m_redMarkAnimButton;
	/// <summary>
	/// Holds the last picked button's index cast to eState, so button i must correspond to enum
	/// value i.
	/// </summary>
	private HomeDefine.eState m_state = HomeDefine.START_STATE;

	//=============================================================================================================
	//メインルーチン:
	//=============================================================================================================

	public HomeDefine.eState State{
		get{ return m_state; }
	}

	protected override void _Start()
	{
		//ボタン取得
		m_button = new CommonButton[HomeDefine.HOME_BUTTON_NUM];
		Transform container = GameObject.Find("UiHome/HomeButton/Container").transform;
		for(int i = 0; i < HomeDefine.HOME_BUTTON_NUM; i++){
			// Child names are one-based (Button1, Button2, ...) while the array is zero-based, so
			// m_button[0] is Button1.
			m_button[i] = container.FindChild("Button" + (i + 1)).GetComponent<CommonButton>();
			
			//赤マークは隠す
			Transform transform = m_button[i].transform.FindChild("RedMark");
			if(transform != null){
				transform.gameObject.SetActive(false);
			}
		}
	}
	
	protected override void _Update()
	{
		//クリックされたかを判定
		int index = 0;
		int state = -1;
		foreach(CommonButton b in m_button){
			// Only the first clicked button in array order is taken; any other button clicked in
			// the same frame is ignored but still reset below.
			if(b.IsClick){
				//ボタンの画像変更
				SetButtonSprite(index);
				state = index;
				break;
			}
			++index;
		}
		
		//状態遷移
		if(state > -1){
			
			m_state = (HomeDefine.eState)state;
			
			//ボタン操作をすべてリセット
			foreach(CommonButton obj in m_button){
				// Every button is reset, not just the clicked one, and only on frames where a
				// click was found.
				obj.ResetState();
			}
		}
	}

	//============================================================================================================
	//ボタン設定:
	//============================================================================================================
	
	//ボタンの有効/無効を切り替える
	public void SetValidButtonReaction(bool i_valid)
	{
		foreach(CommonButton b in m_button){
			
			//有効設定
			b.SetValidReaction(i_valid);
		}
	}
	
	//ボタンの見た目を切り替える
	public void SetButtonSprite(int i_index)
	{
		// Null only before the first pick; after that the earlier button is enabled again, so at
		// most one button is left disabled.
		if(m_prevClickedButton != null){
			m_prevClickedButton.gameObject.GetComponent<CommonButton>().SetEnabled(true);
		}
		
		m_button[i_index].gameObject.GetComponent<CommonButton>().SetEnabled( false );
		
		//変更したオブジェクトの保存
		m_prevClickedButton = m_button[i_index];
	}
	
	//ボタン赤マーク
	public void SetVisibleNoticeMark(int i_index, bool i_bVisible)
	{
		//オブジェクトを取得し、有効状態を変更する
		Transform tran = m_button[i_index].transform.FindChild("RedMark");
		if(tran == null){
			return;
		}

		GameObject obj = tran.gameObject;
		obj.SetActive(i_bVisible);
		
		//アニメーションプレイ
		if(i_bVisible){
			if(IsVisibleNoticeMark(i_index)){
				float timeRedMarkAnim = 0;
				if(m_redMarkAnimButton != null){
					// Example: if the reference mark's clip is at 0.4 s, the new mark starts at
					// 0.4 s and both pulse together; with no reference it starts at 0 and becomes
					// the reference itself.
					timeRedMarkAnim = m_redMarkAnimButton.animation["HomeButtonRedMark"].time;
				}
				m_button[i_index].gameObject.animation["HomeButtonRedMark"].wrapMode = WrapMode.PingPong;
				m_button[i_index].gameObject.animation.Play("HomeButtonRedMark");
				// The time is set after Play so the clip runs from the copied phase instead of
				// from its start.
				m_button[i_index].gameObject.animation["HomeButtonRedMark"].time = timeRedMarkAnim;
				if(m_redMarkAnimButton == null){
					m_redMarkAnimButton = m_button[i_index];
				}
			}
		}
		else{
			int num = 0;
			// The mark at i_index has just been hidden, so this loop moves the reference to the
			// highest-index button still showing a mark.
			for(int i=0;i<HomeDefine.HOME_BUTTON_NUM;i++){
				if(IsVisibleNoticeMark(i)){
					num++;
					if(i != i_index){
						m_redMarkAnimButton = m_button[i];
					}
				}
			}
			// No marks remain, so GetRedMarkAnimTime falls back to 0 until a mark is shown again.
			if(num <= 0){
				m_redMarkAnimButton = null;
			}
		}
	}

	//ボタン赤マークが見えてるか
	public bool IsVisibleNoticeMark(int i_index)
	{
		Transform tran = m_button[i_index].transform.FindChild("RedMark");
		if(tran == null){
			return false;
		}
		return tran.gameObject.activeSelf;
	}
	
	public float GetRedMarkAnimTime()
	{
		if(m_redMarkAnimButton == null){
			return 0;
		}
		return m_redMarkAnimButton.animation["HomeButtonRedMark"].time;
	}
}
