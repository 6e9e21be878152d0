/*
 * Static helpers that forward dialog operations to the DialogWindowManager singleton, so callers
 * never touch the instance directly. OpenWindow opens a dialog and re-enables button reactions.
 * For single-OK dialogs it may also start a rarity effect, which CloseWindow stops before closing.
 * The click, button and tween queries read back state the manager holds for the open window. The
 * error and web-view helpers open their windows through the manager with the same sound codes but
 * do not re-enable reactions.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 *	@brief	ダイアログウィンドウ制御用の関数集
 */
public class DialogWindowUtil
{
	/*
	 *	@brief	ウィンドウを開く
	 */
	public static void OpenWindow
	(
			DialogWindowManager.eType   i_type,
			List<DialogWindow.TextData> i_textDataList,
			int i_rarity = 0, //デフォルト値設けたい時は全てにつける
			string i_clickSeCode = "se_002B",
			string i_cancelSeCode = "se_003"
	)
	{
		//ウインドウ開く
		DialogWindowManager.instance.Open(i_type, i_textDataList, i_clickSeCode, i_cancelSeCode, null);
		//操作有効
		DialogWindowUtil.SetReactionButtonWindow(true);
		//レアリティエフェクト
		if (i_rarity >= AppDefine.ITEM_RARITY_RARE && i_type == DialogWindowManager.eType.S_OK) {
			// Reached only for an S_OK dialog whose rarity is at or above RARE. For example,
			// S_RARE on an S_OK dialog starts the S_RARE effect, while the same rarity on any
			// other dialog type starts nothing. A rarity that passes the test but matches none of
			// the three constants falls to the else branch and returns without starting an effect.
			DialogWindowManager.eS_Effect l_type = DialogWindowManager.eS_Effect.RARE;
			if (i_rarity == AppDefine.ITEM_RARITY_RARE) {
				l_type = DialogWindowManager.eS_Effect.RARE;
			}
			else if (i_rarity == AppDefine.ITEM_RARITY_S_RARE) {
				l_type = DialogWindowManager.eS_Effect.S_RARE;
			}
			else if (i_rarity == AppDefine.ITEM_RARITY_LEGEND) {
				l_type = DialogWindowManager.eS_Effect.LEGEND;
			}
			else {
				return;
			}
			DialogWindowManager.instance.StartEffectWindowS(l_type);
		}
	}
	
	/*
	 *	@brief	ウィンドウを閉じる
	 */
	public static void CloseWindow()
	{
		//スタートエフェクトを停止
		DialogWindowManager.instance.StopEffectWindowS();
		//ウインドウ閉じる
		DialogWindowManager.instance.Close();
	}

	/*
	 *	@brief	ウィンドウのクリック状態を返す
	 */
	public static DialogWindowManager.eButton ClickWindow()
	{
		DialogWindowManager.eButton l_button = DialogWindowManager.instance.GetClickButton();
		return l_button;
	}
	
	/*
	 *	@brief	ウィンドウのボタン情報を返す
	 */
	public static CommonButton GetButtonWindow(DialogWindowManager.eButton i_button)
	{
		CommonButton l_button = DialogWindowManager.instance.GetButton(i_button);
		return l_button;
	}
	

	/*
	 *	@brief	ウィンドウ操作を有効にする
	 */
	public static void SetReactionButtonWindow(bool i_bValid)
	{
		DialogWindowManager.instance.SetValidReactionButton(i_bValid);
	}

	/*
	 *	@brief	ウィンドウボタンの状態をリセット
	 */
	public static void ResetStateButtonWindow()
	{
		DialogWindowManager.instance.ResetStateButton();
	}
	
	/*
	 *	@brief	ウィンドウのボタンのトゥイーンが終わったかを返す
	 */
	public static bool IsPlayingTweenButtonWindow(DialogWindowManager.eButton i_button)
	{
		// True while the button's tween is still running, so callers poll this until it turns
		// false.
		return GetButtonWindow(i_button).IsPlayingTween();
	}


	/*
	 *	@brief	デバイスが接続状態でないときのOKエラーウィンドウを出す
	 */
	public static void OpenErrorNotConnectedDeviceWindow()
	{
		List<DialogWindow.TextData> l_textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData l_textData = null;
		
		//内容
		string l_msg = AppStringDefine.TEXT_NETWORK_ERROR;
		// Builds a single text entry, applied to the dialog's child object named Txt.
		l_textData = new DialogWindow.TextData();
		l_textData.ObjName = "Txt";
		l_textData.Text    = l_msg;
		l_textDataList.Add(l_textData);
		
		//開く
		DialogWindowManager.instance.Open(
				DialogWindowManager.eType.S_OK
				, l_textDataList
				, "se_002B"
				, "se_003"
				, null
		);
	}


	/*
	 * @brief HTMLページ表示
	 */
	public static void OpenWebViewWindow(string i_url)
	{
		var textDataList = new List<DialogWindow.TextData>();
		// The text list stays empty, and the URL goes in the argument slot that OpenWindow fills
		// with null.
		DialogWindowManager.instance.Open(DialogWindowManager.eType.WEBVIEW, textDataList,
				"se_002B", "se_003", i_url); 
		return;

	}
}
