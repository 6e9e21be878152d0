/*
 * Drives the title screen UI. On start it gathers the buttons with their sound turned off and
 * finds the effect emitter and tap-to-start text. TitleMain then shows or hides the screen, plays
 * the effect and animation, and polls and resets the buttons.
 */
using UnityEngine;

public class UiTitle : BaseMonoBehaviour
{
	public GameObject m_uiBaseObj;
	public GameObject[] m_uiButtonObj;
	public GameObject m_uiVersionObj;
	private CommonButton[] m_uiButton;
	private EffectEmitterController2D m_efCtrl;
	private GameObject m_startObj;

	protected override void _Start()
	{
		this.SetupButton();
		this.m_efCtrl = this.m_uiBaseObj.transform.FindChild("TiTle/EmitterTitle").GetComponent<EffectEmitterController2D>();
		this.m_startObj = this.m_uiBaseObj.transform.FindChild("Text").gameObject;
		this.m_startObj.SetActive(false);
	}

	protected override void _Update()
	{
	}

	/// <summary>
	/// Showing the title turns the shared background sprite black, the opposite of UiLogo's white.
	/// </summary>
	public void SetVisible(bool i_visible)
	{
		this.m_uiBaseObj.SetActive(i_visible);
		if (i_visible)
		{
			GameObject.Find("UiTitle/PanelBg/BackGround").GetComponent<UISprite>().color = Color.black;
		}
	}

	public void PlayTapToStart()
	{
		this.m_startObj.SetActive(true);
		// PingPong makes the tap-to-start animation play forward and back repeatedly.
		this.m_startObj.animation.wrapMode = WrapMode.PingPong;
		this.m_startObj.animation.Play("TitleStart");
	}

	/// <summary>
	/// Returns the index of the first clicked button in m_uiButton order, or -1 when none is
	/// clicked; buttonIndex always equals i.
	/// </summary>
	public int IsClick()
	{
		int buttonIndex = 0;
		CommonButton[] uiButton = this.m_uiButton;
		for (int i = 0; i < uiButton.Length; i++)
		{
			CommonButton button = uiButton[i];
			if (button.IsClick)
			{
				return buttonIndex;
			}
			buttonIndex++;
		}
		return -1;
	}

	public void ResetButton()
	{
		CommonButton[] uiButton = this.m_uiButton;
		for (int i = 0; i < uiButton.Length; i++)
		{
			CommonButton button = uiButton[i];
			button.ResetState();
		}
	}

	public void SetVersion(string i_version)
	{
		this.m_uiVersionObj.GetComponent<UILabel>().text = i_version;
	}

	private void SetupButton()
	{
		this.m_uiButton = new CommonButton[this.m_uiButtonObj.Length];
		int buttonIndex = 0;
		GameObject[] uiButtonObj = this.m_uiButtonObj;
		for (int i = 0; i < uiButtonObj.Length; i++)
		{
			GameObject buttonObj = uiButtonObj[i];
			this.m_uiButton[buttonIndex] = buttonObj.GetComponent<CommonButton>();
			// Button sound is off; TitleMain plays its own sound when the title is tapped.
			this.m_uiButton[buttonIndex].EnableSe = false;
			buttonIndex++;
		}
	}

	public void PlayEffect()
	{
		// Skips Play while the emitter is running, so a return to PRE_TITLE does not restart it.
		if (this.m_efCtrl.IsPlaying)
		{
			return;
		}
		this.m_efCtrl.Play();
	}
}
