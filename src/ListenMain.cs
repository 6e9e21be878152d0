/*
 * Shows the listen dialog from the home screen. The setup opens an OK window with a title and one
 * random listen text. The update waits for a window button or an invalid touch and then returns
 * home through the parent. Init must run after the parent has its UiHome, since that reference is
 * copied only once.
 */
using System.Collections.Generic;
using ga;

public class ListenMain
{
	//　データ.
	private HomeMain m_parent;
	private UiHome m_uiHome;
	
    //　公開メッソド。.
	public	void	Init( HomeMain i_parent )
	{
		m_parent = i_parent;
		m_uiHome = m_parent.UiHome;
	}

	public void	StartSetupListen()
	{
		SetupListen();
	}
	public void	StartUpdateListen()
	{
		UpdateListen();
	}

	//　非公開メッソド。.
	private void	SetupListen()
	{
		m_uiHome.SetupButton( 6 );
		string	text = ListenDataManager.instance.GetRandomValidListenData().m_text;
		// Home buttons stop reacting while the dialog is open. ChangeHomeMain leads back to
		// SetupHome, which turns them on again.
		m_parent.HomeButton.SetValidButtonReaction( false );

		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData buff = null;
		buff = new DialogWindow.TextData();
		// The ObjName values select which child objects of the dialog receive each text.
		buff.ObjName = "TitTxt";
		buff.Text = TextDataManager.instance.GetTextData( "h_0020" ).m_text;
		textDataList.Add( buff );
		buff = new DialogWindow.TextData();
		buff.ObjName = "Txt";
		buff.Text = text;
		textDataList.Add( buff );
		m_uiHome.OpenWindow( DialogWindowManager.eType.L_OK, textDataList, null );

		UiTouchChecker.instance.ResetState();
	}

	private void	UpdateListen()
	{
		bool	isInvalidTouch = UiTouchChecker.instance.IsInValidClick();
		DialogWindowManager.eButton clickedButton = m_uiHome.ClickWindow();
		// Either a real window button or a touch flagged by IsInValidClick ends the dialog. In the
		// second case, the INVALID button value is what gets looked up and stored as the parent's
		// clicked button.
		if( isInvalidTouch == false && clickedButton == DialogWindowManager.eButton.INVALID )
		{
			return;
		}

		// 値を更新.
		m_parent.ClickedButton = m_uiHome.GetButtonWindow( clickedButton );

		m_uiHome.SetReactionButtonWindow( false );
		m_parent.ChangeHomeMain();
	}
}
