/*
 * Shows or hides the logo object and, when showing it, turns the shared title background sprite
 * white.
 */
using UnityEngine;

public class UiLogo : BaseMonoBehaviour
{
	public GameObject m_logoObj;

	protected override void _Start()
	{
	}

	protected override void _Update()
	{
	}

	public void SetVisible(bool i_visible)
	{
		this.m_logoObj.SetActive(i_visible);
		if (i_visible)
		{
			GameObject.Find("UiTitle/PanelBg/BackGround").GetComponent<UISprite>().color = Color.white;
		}
	}
}
