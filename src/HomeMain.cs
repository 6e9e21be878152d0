/*
 * Drives the home screen as pairs of setup and update handlers handed to ChangeWaitButton from the
 * base class, with m_updateState first set to the fade-in wait. On activation the home buttons are
 * prepared, then the flow waits for the fade-in, plays the daughter entry animation and settles in
 * UpdateHome. UpdateHome routes buttons 0, 1 and 2 to the quest, listen and serial code helpers.
 * Each helper is given this object in _Start and calls back through ClickedButton, ChangeHomeMain
 * or ChangeWaitButtonOutSide to move between screens and to return home.
 */
using UnityEngine;
using System.Collections.Generic;
using ga;

public class HomeMain : HomeMainBase
{
	// データ.
	private UiHome m_uiHome = null;

	//　公開データ.
	public	UiHome				UiHome		{ get { return m_uiHome; } }

	// 実処理.
	private QuestMain 			m_quest  = new QuestMain();
	private ListenMain			m_listen = new ListenMain();
	private SerialCodeMain		m_serialCode = new SerialCodeMain();

	// 公開メッソド
	public	void		ChangeHomeMain()
	{
		// Returning home reruns SetupHome, so the notice mark and buttons reflect quest progress
		// changed by the sub screens.
		ChangeWaitButton( m_clickedButton, UpdateHome, SetupHome );
	}
	public	CommonButton ClickedButton
	{
		get{return m_clickedButton;}
		set{m_clickedButton = value;}
	}

	public	HomeButton	HomeButton	{ get { return m_homeButton; }}

	public	void ChangeWaitButtonOutSide( UpdateState i_update, UpdateState i_setup )
	{
		ChangeWaitButton( m_clickedButton, i_update, i_setup );
	}

	public void ChangeErrorNotConnectDevice( UpdateState i_failedUpdate, UpdateState i_failedSetup )
	{
		// The caller's failure handlers go into m_nwUpdateData before the switch, so they are in
		// place when the error state pair starts running.
		m_nwUpdateData.FailedUpdate = i_failedUpdate;
		m_nwUpdateData.FailedSetup = i_failedSetup;
		ChangeWaitButton( m_clickedButton, UpdateErrorNotConnectDevice, SetupErrorNotConnectDevice );
	}

	protected override void	_Start()
	{
		m_ui = gameObject.GetComponent<UiHome>();
		m_uiHome = (UiHome)m_ui;

		// m_uiHome must be assigned before the helpers' Init, because each one copies
		// parent.UiHome into its own field at that point.
		m_quest.Init( this );
		m_listen.Init( this );
		m_serialCode.Init( this );

	}

	protected override void _Activate()
	{
		UiHome ui = m_uiHome;
		ui.PlayScrollText("h_0000");
		ui.SetVisibleSerialCodeButton( CheckDate() );
		ui.SetActiveBackGroundOnly( true );
		// SetupHome runs here rather than as a setup handler. That is why the fade-in and daughter
		// steps switch with a null button, and why UpdateInDaughter passes null as the setup for
		// UpdateHome.
		SetupHome();
		m_updateState = UpdateWaitFadeIn;
	}

	protected override void _Deactive()
	{
		// Clears the quest helper's selection and closes its list, so nothing from the quest
		// screens is left open after deactivation.
		m_quest.ResetParam();
		m_uiHome.CloseQuestList();
		m_ui.ClearButtonList();
	}

	protected override void _OnDestroy()
	{
	}


	private void	SetupWaitFadeIn()
	{
	}

	private void	UpdateWaitFadeIn()
	{
		UiHome ui = m_ui as UiHome;
		if( ui.IsIn() == false )
		{
			// フェードイン完了.
			ChangeWaitButton( null, UpdateInDaughter, SetupInDaughter );
			return;
		}
	}

	private void SetupInDaughter()
	{
		UiHome ui = m_ui as UiHome;
		ui.SetActiveBackGroundOnly( false );
		ui.PlayInAnmDaughter();
	}

	private void UpdateInDaughter()
	{
		UiHome ui = m_ui as UiHome;
		if( ui.IsPlayingInAnmDaughter() == false )
		{
			// アニメ終了.
			ChangeWaitButton( null, UpdateHome, null );
			return;
		}
	}

	private void	SetupHome()
	{
		// クエストクリア数確認.
		GameManager gmInst = GameManager.instance;
		int clearQuestNum = 0;
		// Counts categories, not quests. The break leaves the inner loop at the first quest whose
		// progress is CLEAR_NEW or CLEAR, so a category with three cleared quests adds 1, and
		// quests with no progress data are skipped. Only whether the total is above zero is used,
		// and it turns on notice mark 0.
		for( int category = 0; category < AppDefine.QUEST_CATEGORY_NUM; ++category )
		{
			List<QuestData.Param> validQuestList = QuestDataManager.instance.ByCategoryList[category];
			foreach( QuestData.Param param in validQuestList )
			{
				QuestProgressData q_progress = gmInst.GetQuestProgressData( param.m_id );
				if( q_progress == null )
				{
					continue;
				}
				if( q_progress.State != AppDefine.QUEST_STATE_CLEAR_NEW && q_progress.State != AppDefine.QUEST_STATE_CLEAR )
				{
					continue;
				}
				++clearQuestNum;
				break;
			}
		}

		UiHome ui = m_uiHome;
		ui.CloseQuestList();
		ui.CloseListenWindow();
		ui.CloseSerialCodeWindow();
		m_homeButton.SetVisibleNoticeMark( 0, clearQuestNum > 0 ? true : false );
		// The red mark reads the notice mark just set, so both stay in step and share the button's
		// animation time.
		ui.SetupQuestButtonRedMark( m_homeButton.IsVisibleNoticeMark( 0 ), m_homeButton.GetRedMarkAnimTime() );

		ui.SetupButton( 0 );
		m_homeButton.SetValidButtonReaction( true );
	}

	private void	UpdateHome()
	{
		int clickId = m_uiHome.GetClickId();
		// If nothing was clicked this frame, the state is unchanged. Ids other than 0 to 2 still
		// record m_clickedButton but switch nothing.
		if( clickId == HomeDefine.INVALID_BUTTON_ID )
		{
			return;
		}
		m_clickedButton = m_uiHome.GetButton( clickId );

		if( clickId == 0 )
		{
			ChangeWaitButton( m_clickedButton, m_quest.StartUpdateQuest, m_quest.StartSetupQuest );
		}
		else if( clickId == 1 )
		{
			ChangeWaitButton( m_clickedButton, m_listen.StartUpdateListen, m_listen.StartSetupListen );
		}
		else if( clickId == 2 )
		{
			ChangeWaitButton( m_clickedButton, m_serialCode.StartUpdateSerialCode, m_serialCode.StartSetupSerialCode);
		}
	}

	private bool CheckDate()
	{
		// The serial code button is visible only when HomeUtil.CheckDate accepts m_homeCtrl
		// together with the two text entries c_9800 and c_9801.
		return HomeUtil.CheckDate( m_homeCtrl,
						   TextDataManager.instance.GetTextData("c_9800").m_text,
						   TextDataManager.instance.GetTextData("c_9801").m_text );
	}
}
