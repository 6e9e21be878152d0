/*
 * Base for each home screen. HomeController shows and hides screens through SetActive, StartIn and
 * StartOut and polls IsIn and IsOut. It pauses screens with PreStartGetAdPoint and EndGetAdPoint.
 * Subclasses put per-frame logic in m_updateState, which _Update runs unless paused.
 */
using UnityEngine;
using ga;

public class HomeMainBase : BaseMonoBehaviour {

    public delegate void UpdateState();
	/// <summary>
	/// UpdateErrorNotConnectDevice runs FailedSetup, then FailedUpdate after the clicked button's
	/// tween.
	/// </summary>
	protected class NetworkUpdateData
	{
		private UpdateState m_update = null;
		private UpdateState m_setup = null;
		private UpdateState m_failedUpdate = null;
		private UpdateState m_failedSetup = null;
		private UpdateState m_success = null;
		private string m_failedTextId = string.Empty;
		
		public UpdateState Update { get { return m_update; } set { m_update = value; } }
		public UpdateState Setup { get { return m_setup; } set { m_setup = value; } }
		public UpdateState Success { get { return m_success; } set { m_success = value; } }
		public UpdateState FailedUpdate { get { return m_failedUpdate; } set { m_failedUpdate = value; } }
		public UpdateState FailedSetup { get { return m_failedSetup; } set { m_failedSetup = value; } }
		public string FailedTextId { get { return m_failedTextId; } set { m_failedTextId = value; } }
	}
	
	protected class ButtonWaitData
	{
		private CommonButton m_button = null;
		private UpdateState m_nextUpdate = null;
		private UpdateState m_finish = null;

		public CommonButton Button { get { return m_button; } set { m_button = value; } }
		public UpdateState NextUpdate { get { return m_nextUpdate; } set { m_nextUpdate = value; } }
		public UpdateState Finish { get { return m_finish; } set { m_finish = value; } }
	}
	
	protected NetworkUpdateData m_nwUpdateData = new NetworkUpdateData();
	protected ButtonWaitData m_buttonWaitData = new ButtonWaitData();
	
	protected HomeButton		m_homeButton;
	protected UiHomeBase		m_ui;
	
	protected UpdateState m_updateState = null;
	protected CommonButton m_clickedButton = null;
	protected float m_workTimer = 0.0f;
	protected HomeController	m_homeCtrl = null;

	private bool m_bPause;
	private bool m_bValidWindowButton;
	

	protected override void _Start()
	{
	}
	
	public HomeController HomeCtrl { get { return m_homeCtrl; } set { m_homeCtrl = value; } }

	/// <summary>
	/// A null button skips the wait, so the switch happens on the next frame.
	/// </summary>
	protected void ChangeWaitButton(CommonButton i_button, UpdateState i_nextUpdate, UpdateState i_finish)
	{
		m_buttonWaitData.Button = i_button;
		m_buttonWaitData.NextUpdate = i_nextUpdate;
		m_buttonWaitData.Finish = i_finish;


		m_updateState = UpdateWaitButton;
	}
		
	protected void UpdateWaitButton()
	{
		if (m_buttonWaitData.Button != null && m_buttonWaitData.Button.IsPlayingTween()) {
			return;
		}
		
		// Switched before Finish runs, so Finish may still replace m_updateState.
		m_updateState = m_buttonWaitData.NextUpdate;

		if (m_buttonWaitData.Finish != null) {
			m_buttonWaitData.Finish();
		}

	}

	protected override void _OnDestroy() 
	{

	}

	protected override void _Update()
	{
		// Paused between PreStartGetAdPoint and EndGetAdPoint; m_workTimer stops as well.
		if (m_bPause) {
			return;
		}
		m_workTimer += Time.deltaTime;
		if( m_updateState != null) {
			m_updateState();
		}
	}

	/// <summary>
	/// _Deactive runs before hiding, and _Activate runs after showing and resetting the timer.
	/// Activating also re-enables ad points on m_homeCtrl, so HomeCtrl must already be set.
	/// </summary>
	public virtual void SetActive(bool i_bActive)
	{
		if (!i_bActive) {
			_Deactive();
		}

		m_ui.SetVisible(i_bActive);
		gameObject.SetActive(i_bActive);
		
		if (i_bActive) {
			m_workTimer = 0.0f;
			
			if (m_homeButton == null) {
				m_homeButton = GameObject.Find("HomeMain").GetComponent<HomeButton>();
			}
			
			m_ui.SetReactionButtonWindow(true);
			m_homeCtrl.EnableAdGetPoint = true;
			_Activate();
		}
	}
	
	public UiHomeBase Ui { get { return m_ui; } }
		
	public virtual void StartIn()
	{
		m_ui.StartIn();
	}
	public virtual void StartOut()
	{
		m_ui.StartOut();
	}
	
	public virtual bool IsIn()
	{
		return m_ui.IsIn();
	}
	public virtual bool IsOut()
	{
		return m_ui.IsOut();
	}
	
	protected virtual void _Activate()
	{
	}
	
	protected virtual void _Deactive()
	{
	}
		
	/// <summary>
	/// Ad points stay off while the shop is open; the callbacks let the shop toggle the home
	/// buttons.
	/// </summary>
	protected void SetupVmShop()
	{
		m_homeCtrl.EnableAdGetPoint = false;
		m_ui.SetVisibleButton(false);
		
		VirtualMoneyShopController vm = VirtualMoneyShopController.instance;
		vm.SetupValidButton = SetupVmShopValidReactionButton;
		vm.SetupInvalidButton = SetupVmShopInvalidReactionButton;
		vm.Open("UiHome", VirtualMoneyShopController.eType.HOME);
	}
	
	private void SetupVmShopInvalidReactionButton()
	{
		m_homeButton.SetValidButtonReaction(false);
	}
	private void SetupVmShopValidReactionButton()
	{
		m_homeButton.SetValidButtonReaction(true);
	}
	
	/// <summary>
	/// Polled each frame. Once the shop stops updating, buttons and ad points come back, and
	/// i_setup runs as the Finish step before i_update takes over.
	/// </summary>
	protected void UpdateVmShop(UpdateState i_update, UpdateState i_setup)
	{
		VirtualMoneyShopController vm = VirtualMoneyShopController.instance;
		if (vm.IsUpdate) {
			return;
		}

		m_ui.SetVisibleButton(true);
		m_homeButton.SetValidButtonReaction(true);

		ChangeWaitButton(null, i_update, i_setup);
		m_homeCtrl.EnableAdGetPoint = true;
	}
	
	public void PreStartGetAdPoint()
	{
		m_bPause = true;
		m_ui.SetValidButtonReaction(false, true);
		m_homeButton.SetValidButtonReaction(false);
		// Saved so EndGetAdPoint restores the dialog buttons' previous reactivity instead of
		// forcing them on.
		m_bValidWindowButton = DialogWindowManager.instance.IsValidReactionButton();
		m_ui.SetReactionButtonWindow(false);
	}
	
	public void EndGetAdPoint()
	{
		m_bPause = false;
		m_ui.SetValidButtonReaction(true, true);
		m_homeButton.SetValidButtonReaction(true);
		m_ui.ResetStateButtonWindow();
		m_ui.SetReactionButtonWindow(m_bValidWindowButton);
		UiTouchChecker.instance.ResetState();
	}
	
	protected void SetupErrorNotConnectDevice()
	{
		m_ui.SetValidButtonReaction(false, false);
		m_ui.HomeButton.SetValidButtonReaction(false);
		DialogWindowUtil.OpenErrorNotConnectedDeviceWindow();
	}
	
	protected void UpdateErrorNotConnectDevice()
	{
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		// INVALID means no click yet, so polling continues.
		if (button == DialogWindowManager.eButton.INVALID) {
			return;
		}

		CommonButton clickButton = DialogWindowUtil.GetButtonWindow(button);
		DialogWindowUtil.CloseWindow();
		
		if (m_nwUpdateData.FailedSetup != null) {
			m_nwUpdateData.FailedSetup();
		}
		
		ChangeWaitButton(clickButton, m_nwUpdateData.FailedUpdate, null);
	}
	
}
