using UnityEngine;
using System.Collections.Generic;

//ダンジョン・フロアターン管理
public class DungeonFloorTurn {

	private delegate void UpdateState();

	/// <summary>
	/// ALERT is the warning before the limit and TIMEOUT is the limit being reached.
	/// </summary>
	public enum eType{
		ALERT = 0,
		TIMEOUT = 1,
	}
	
	private eType		m_type;
	
	private bool		m_bExec = false;
	
	private bool		m_bAlert = false;

	
	private UpdateState	m_updateState = null;
	
	//関数//////////////////////////////////////////
	
	public void Update()
	{
		//常駐一撃
		if( m_updateState == null){return;}
		
		m_updateState();
	}
	
	//警告のアラートを落として対処
	public void SetAlert( bool i_flag){
		m_bAlert = i_flag;
	}
	
	public bool IsVisibleAlert(){
		return m_bAlert;
	}
	
	
	//演出開始
	public void Start( eType i_type = eType.TIMEOUT)
	{
		// An ALERT request with no pending alert shows nothing: it goes straight to UpdateEnd without
		// closing any window, and the exec flag stays as it was.
		if( i_type == eType.ALERT && m_bAlert == false){
			m_type = eType.TIMEOUT;
			m_updateState = UpdateEnd;
			return;
		}

		// The pending alert is cleared when the dialog is shown, so each SetAlert(true) produces
		// at most one warning.
		m_bAlert = false;

		m_type = i_type;
		
		m_bExec = true;
		
		
		//警告表示
		OpenWindowFloorTurn();
		
		m_updateState = UpdateTurnConfirm;
	}
	
	
	//演出終了
	public void End()
	{
		m_bExec = false;
	}
	//中にいるか
	public bool IsExec()
	{
		return m_bExec;
	}
	
	void OpenWindowFloorTurn(){
		//いろいろと手順を踏んで表示
		List< DialogWindow.TextData> textDataList = new List< DialogWindow.TextData>();
		DialogWindow.TextData textData;

		textData = new DialogWindow.TextData();
		textData.ObjName	= "Txt";
		//テキストデータマネージャーからテキスト取ってくる
		TextDataManager textDataManager = ga.SingletonMono<TextDataManager> .instance;
		textData.Text		= m_type==eType.TIMEOUT ? textDataManager.GetTextData("d_1200").m_text : textDataManager.GetTextData("d_1201").m_text;

		textDataList.Add( textData);

		DialogWindowUtil.OpenWindow( DialogWindowManager.eType.S_OK, textDataList, 0, "se_002B", "se_003");
	}

	//ターン消費確認中
	void UpdateTurnConfirm()
	{
		DialogWindowManager.eButton		clickButton = DialogWindowUtil.ClickWindow();
		if( clickButton == DialogWindowManager.eButton.INVALID ){return;}
		
		// Any button press ends the dialog.
		m_updateState = UpdateEnd;
	}

	//終了
	void UpdateEnd()
	{
		// For TIMEOUT the window is left open, so the caller must close it later. ALERT closes its
		// window here.
		if( m_type == eType.TIMEOUT){
			//TIMEを消費するなら このタイミングで閉じると 不自然
		}else{
			DialogWindowUtil.CloseWindow();
		}
		//警告呼び出しメソッド読んだ後に変える
		m_bExec = false;
		m_updateState = null;
	}
}
