/*
 * Singleton that catches NGUI touches that land on no other widget. OnEnable makes it UICamera's
 * fall-through target, and OnClick records that a click happened and whether it was valid. The
 * flags stay set until ResetState clears them, so callers read IsClick, IsValidClick or
 * IsInValidClick and then reset.
 */
using UnityEngine;

public class UiTouchChecker : ga.SingletonMono<UiTouchChecker> {
	private bool m_bValidClick = false;
	private bool m_bClick = false;
	
	//============================================================================================================
	//オーバーライド系<区切った方が見やすいので、ソースは下の方に>
	// 有効時
	void OnEnable() {
		UICamera.fallThrough = base.gameObject;
	}
	// 無効時
	void OnDisable() {

	}
	void OnHover(bool isOver) {
	
	}
	void OnPress(bool pressed) {
		if(!pressed && UICamera.currentTouch.current) {
		
		}
	}
	void OnClick() {
		m_bClick = true;
        // NGUI gives mouse buttons negative touch ids, so only touch ids above zero count as
        // valid; mouse clicks and touch id 0 do not.
        if (UICamera.currentTouchID > 0)
        {
            m_bValidClick = true;
        }
        else
        {
			m_bValidClick = false;
        }
	}
	
	void OnDoubleClick() {
	
	}
	void OnSelect(bool selected){
	
	}
	void OnDrag(Vector2 delta) {
		if(UICamera.currentTouch.current) {
		
		}
	}
	void OnDrop(GameObject go) {
	
	}
	void OnInput(string text) {
	
	}
	void OnSubmit() {
	
	}
	void OnScroll(float delta) {
	
	}
	//============================================================================================================
	public bool IsClick
	{
		get { return m_bClick; }
	}
	
	public bool IsValidClick
	{
		get { return m_bValidClick; }
	}
	
	public bool IsInValidClick()
	{
		// True for a click whose touch id was zero or less.
		return IsClick && ! IsValidClick;
	}
	
	public void ResetState()
	{
		m_bClick      = false;
		m_bValidClick = false;
	}
}
