/*
 * Static helpers for the user's virtual money held in GameManager.instance.UserData. Two checks
 * test a spend or a gain against zero and AppDefine.VIRTUAL_MONEY_MAX_NUM, three setters change
 * the balance and push it to UiStatusBar, and two methods open the shortfall and over-max dialogs.
 * Sub and Add do not call the checks, so callers run them first.
 */
using UnityEngine;
using System.Collections.Generic;

public class VirtualMoneyUtil
{
	//消費できるかかどうか（足りなくなるか）
	public static bool IsEnough( int i_sub )
	{
		UserData userData = GameManager.instance.UserData;
		// Reaching exactly zero still counts as enough: 100 - 100 = 0 gives true, while 100 - 101
		// = -1 gives false.
		int num = userData.VirtualMoney - i_sub;
		if( num < 0 )
		{
			return false;
		}
		return true;
	}

	//追加できるかかどうか（オーバーフローするか）
	public static bool IsOverMax( int i_add )
	{
		UserData userData = GameManager.instance.UserData;
		int num = userData.VirtualMoney + i_add;
		// Landing exactly on the maximum is allowed; only going past it returns true.
		if( num <= AppDefine.VIRTUAL_MONEY_MAX_NUM )
		{
			return false;
		}
		return true;
	}

	//マイナス処理
	public static void Sub( int i_sub )
	{
		UserData userData = GameManager.instance.UserData;
		userData.VirtualMoney -= i_sub;
		// Each setter refreshes the status bar right after the change, so the shown amount follows
		// the stored one.
		UiStatusBar.instance.SetVirtualMoney( userData.VirtualMoney );
	}

	//プラス処理
	public static void Add( int i_add )
	{
		UserData userData = GameManager.instance.UserData;
		userData.VirtualMoney += i_add;
		UiStatusBar.instance.SetVirtualMoney( userData.VirtualMoney );
	}

	//ジェムを置き換える
	public static void Replace( int i_money )
	{
		UserData userData = GameManager.instance.UserData;
		// Replace sets the balance outright with no range check.
		userData.VirtualMoney = i_money;
		UiStatusBar.instance.SetVirtualMoney( userData.VirtualMoney );
	}

	//不足時ウィンドウを開く
	public static void OpenNotEnoughWindow( bool i_bCallShop=false )
	{
		List<DialogWindow.TextData> list = new List<DialogWindow.TextData>();
		DialogWindow.TextData text = null;
		TextDataManager textDataManager = TextDataManager.instance;

		text = new DialogWindow.TextData();
		text.ObjName = "Txt";
		text.Text = textDataManager.GetTextData( "c_0407" ).m_text;
		// With the shop flag, a second text follows after a blank line, and the dialog below
		// becomes yes/no instead of OK.
		if( i_bCallShop )
		{
			text.Text += string.Format( "\n\n{0}", textDataManager.GetTextData( "c_0408" ).m_text );
		}
		list.Add( text );

		DialogWindowManager.eType eType = i_bCallShop ? DialogWindowManager.eType.S_YES_NO : DialogWindowManager.eType.S_OK;
		SoundUtil.RequestOpenDialog();
		DialogWindowManager.instance.Open( eType, list, "se_002B", "se_003", null );
	}

	//最大超過時ウィンドウを開く
	public static void OpenOverMaxWindow()
	{
		List<DialogWindow.TextData> list = new List<DialogWindow.TextData>();
		DialogWindow.TextData text = null;

		text = new DialogWindow.TextData();
		text.ObjName = "Txt";
		text.Text = "ジェムが最大を超えるため購入できません。";
		list.Add( text );

		DialogWindowManager.eType eType = DialogWindowManager.eType.S_OK;
		DialogWindowManager.instance.Open( eType, list, "se_002B", "se_003", null );
	}
}
