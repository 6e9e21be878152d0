/*
 * Shows a web page inside a dialog, through a WebViewLoader that Awake attaches to the WebViewArea
 * child. Open initializes once, loads the URL from the setup data and wires the buttons. It then
 * shows the sprites, texts, web view and close button. Close hides the same pieces and fires
 * onClose. IsOpen reports whether the web-view area is active, so it follows the most recent open
 * or close.
 */
using System;
using UnityEngine;

public class DialogWindowWebView : DialogWindow
{
	private GameObject m_webViewRoot = null; //WebViewArea
	private GameObject m_webViewButton;
	private WebViewLoader m_webView;

	public GameObject[]		m_spriteObj; //閉じるボタンsprite

		private Action m_onClose = null;
		public Action onClose
		{
				set { m_onClose = value; }
				get { return m_onClose; }
		}

		private Action m_onOpen = null;
		public Action onOpen
		{
				set { m_onOpen = value; }
				get { return m_onOpen; }
		}

	UIButton m_close;

	//閉じるボタン
	public UIButton CloseButton {
		get { return m_close; }
	}

	UIButton m_back;

	//戻るボタン
	public UIButton BackButton {
		get { return m_back; }
	}

	void Awake() {
		m_webViewRoot = transform.FindChild("WebViewArea").gameObject;
		// The loader is added at runtime and given this dialog's GameObject as its root.
		m_webView = m_webViewRoot.AddComponent<WebViewLoader>();
		m_webView.rootObj = this.gameObject;

		//閉じるボタン
		this.m_close     = transform.FindChild("ButtonX").GetComponent<UIButton>();
		// The close button's GameObject is shown and hidden together with the web-view area in
		// open and close.
		this.m_webViewButton = m_close.gameObject;
		if (this.m_close != null) {
			// Clicking close runs the full Close and then plays the cancel sound.
			EventDelegate.Set(m_close.onClick, () => {
				this.Close();
				SoundUtil.RequestSe("se_003", false);
			});
		}

		// back
		if (this.m_back != null) {
			EventDelegate.Set(m_back.onClick, () => {
				this.Back();
			});
		}
	}
	void back() {
		m_webView.back();
	}
	void close() {
		m_webView.hide();
		if (onClose != null) {
			onClose();
		}
		m_webViewRoot.SetActive(false);
		m_webViewButton.SetActive(false);
	}
	
	public void load(string url) {
			m_webView.load(url);
	}

	void open() {
		m_webView.show();
		if (onOpen != null) {
			onOpen();
		}
		m_webViewRoot.SetActive(true);
		m_webViewButton.SetActive(true);
	}
	
	//初期化
	protected override void Initialize()
	{
		if (m_initialize == true) {
			return;
		}
		// The flag is set before filling, so later Open calls skip this block. The Close at the
		// end puts the first Open into a hidden state before it shows everything, and it also
		// fires onClose if a callback is already set.
		m_initialize = true;
		
		//Button
		for (var i = 0; i < m_buttonObj.Length; ++i) {
			m_button.Add(m_buttonObj[i].name, m_buttonObj[i].GetComponent<CommonButton>());
		}
		//Text
		for (var i = 0; i < m_textObj.Length; ++i) {
			m_text.Add(m_textObj[i].name, m_textObj[i].GetComponent<UILabel>());
		}
		Close();
	}

	//外部アクセス処理
	public override void Open(SetupData i_data)
	{
		Initialize();
		this.load(i_data.WebViewUrl);
		SetupButton                   (i_data); //OnClickButton上書き
		
		for (var i = 0; i < m_spriteObj.Length; ++i) {
			m_spriteObj[i].SetActive(true);
		}
		for (var i = 0; i < m_textObj.Length; ++i) {
			m_textObj[i].SetActive(true);
		}

		// The web view is shown last, after the URL load has been requested and the buttons are
		// set up.
		this.open();
	}
	
	//外部アクセス処理
	public override void Close()
	{
		for (var i = 0; i < m_spriteObj.Length; ++i) {
			m_spriteObj[i].SetActive(false);
		}
		for (var i = 0; i < m_textObj.Length; ++i) {
			m_textObj[i].SetActive(false);
		}
		this.close();
	}

	public virtual void Back() {
		back();
	}
	
	public override bool IsOpen()
	{
		if (this.m_webViewRoot == null)     { return false; }
		// The area is active only between open and close, so this mirrors the last of those calls.
		return (this.m_webViewRoot.gameObject.activeSelf);
	}
}
