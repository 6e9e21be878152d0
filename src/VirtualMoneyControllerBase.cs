/*
 * Provides a shared singleton base for virtual-currency controllers: it exposes update and error
 * flags for subclasses to set, opens an OK dialog for connection errors, and polls that dialog's
 * clicked button. When m_bUseTouchChecker is set, the UiTouchChecker is reset before the dialog
 * opens and then filters clicks.
 */
using UnityEngine;
using System.Collections.Generic;

// 仮想通貨管理
public class VirtualMoneyControllerBase<T> : ga.SingletonMono<T> where T : ga.SingletonMono<T>
{
	protected bool m_bUpdate = false;
	protected bool m_bError = false;

	protected delegate void Updater();
	protected Updater m_updater = null;

	protected bool m_bUseTouchChecker = false;
	protected TapjoyController m_tpCtrl = new TapjoyController();

	public VirtualMoneyControllerBase()
	{
	}

	public bool IsUpdate
	{
		get
		{ return m_bUpdate; }
	}

	public bool IsError
	{
		get
		{ return m_bError; }
	}

	// コネクトエラー起動
	public void StartConnectError()
	{
		TextData.Param textPrm = TextDataManager.instance.GetTextData("c_1606");
		StartError("Txt", textPrm.m_text);
	}

	// エラー起動
	public void StartError(string obj, string text)
	{
		DialogWindowManager manager = DialogWindowManager.instance;
		List<DialogWindow.TextData> list = new List<DialogWindow.TextData>();
		list.Add(new DialogWindow.TextData{ ObjName = obj, Text = text });
		ResetTouchChecker();
		manager.Open(DialogWindowManager.eType.S_OK, list, "se_002B", "se_003", null);
	}

	// コネクトエラーウィンドウ
	public bool IsUpdateConnectError()
	{
		// A click the touch checker rejects returns false, the same as pressing C or CLOSE.
		if( IsInValidClick() ){ return false; }
		
		DialogWindowManager.eButton button = DialogWindowManager.instance.GetClickButton();
		// Only C or CLOSE gives false here; any other button value returns true.
		if( button == DialogWindowManager.eButton.C ||
			button == DialogWindowManager.eButton.CLOSE ){ return false; }
		return true;
	}

	public void CloseConnectErrorWindow()
	{
		DialogWindowManager.instance.Close();
	}

	// タッチチェッカー初期化
	protected void ResetTouchChecker()
	{
		if( !m_bUseTouchChecker ){ return; }
		UiTouchChecker.instance.ResetState();
	}

	// 有効なクリックかどうか
	protected bool IsInValidClick()
	{
		// With the touch checker off, no click is treated as invalid.
		if( !m_bUseTouchChecker ){ return false; }
		return UiTouchChecker.instance.IsInValidClick();
	}
}
