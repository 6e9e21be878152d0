/*
 * Debug scene driver built from independent test routines; each one is either an OnGUI panel that
 * lays out buttons with AppUtil.RectPercent and drives one subsystem (sound, effects, keyboard,
 * server time, ad placements, purchase tracking), or a Start/Update pair for a scene object. Only
 * the placement panel is wired in: OnGUI calls it on every GUI event, while _Start and _Update are
 * empty, so the other routines run only if something calls them. The two list callbacks keep
 * m_listItemDataList in step with the rows a scrolling list creates and reuses, mapping each row
 * to a position in m_dataList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * デバッグシーン専用、メインプログラム
 */
public class DebugSelvoliaMain : BaseMonoBehaviour {

	public DialogWindow m_dialog_window;

	/// <summary>
	/// Assigned in the inspector; OnGUIItem draws nothing while it is null.
	/// </summary>
	[SerializeField]
	private ItemData		m_item_data;
	[SerializeField]
	private MonsterData		m_monster_data;

	private CommonButton[]	m_button;
	private UISprite		m_sprite;
	private UiHpGauge		m_gauge;
	/// <summary>
	/// System time captured by OnGUITimer; zero means nothing has been captured yet and turns the
	/// countdown off.
	/// </summary>
	private long			m_ticks = 0;


	/// <summary>
	/// Links a list row object to the data position that row currently shows.
	/// </summary>
	class ListItemData
	{
		public GameObject m_obj;
		public int m_position;
	}

	/// <summary>
	/// A tick value of 0 shows as 00:00:00 until a time is captured.
	/// </summary>
	private DateTime m_dateTime = new DateTime(0);
	private string m_userName = "リーズロット";
	private List<ListItemData> m_listItemDataList	= new List<ListItemData>();
	private List<int> m_dataList					= new List<int>();


    private GameObject m_bgButtonObj;
    private GameObject m_okButtonObj;

	private UILabel m_uiUserName;

	private VirtualMoneyShopController m_vmShopCtrl;
	private bool m_bConnect = false;



    /**
     * [listUp]アイテム作成時のコールバック
     */
    void TestOnSetupItemCallback(Transform i_item, int i_itemIndex)
    {
		// Rows are recorded in the order they are created, so an index into m_listItemDataList
		// equals the row index that later update callbacks pass in.
		i_item.FindChild( "IconName" ).GetComponent<UILabel>().text = "No." + i_itemIndex;


		ListItemData data = new ListItemData();
		data.m_obj = ( i_item ).gameObject;
		data.m_position = i_itemIndex;
		m_listItemDataList.Add( data );
    }

	/**
	 * [listUp]アイテム更新時のコールバック
	 */
    void TestOnUpdateItemCallback(Transform i_item, int i_itemIndex, int i_position)
    {
		// Positions outside m_dataList are ignored, so rows scrolled past either end keep their
		// old label.
		if( m_dataList.Count <= i_position || i_position < 0 )
		{
			return;
		}
		Debug.Log( "Update:" + i_item.name + "/POS:" + i_position );
		// The row index picks the recorded row and the position picks the data; for example, row 2
		// scrolled to position 7 shows m_dataList[7].
		m_listItemDataList[ i_itemIndex ].m_position = i_position;
		i_item.FindChild( "IconName" ).GetComponent<UILabel>().text = "No." + m_dataList[ i_position ];
    }



	//初期化.
	protected override void _Start() {
	}

	//逐次更新.
	protected override void _Update() {
	}




	//GUI：テスト用.
	void OnGUI() {
		// OnGUI can run several times per frame, once per GUI event, and each run checks the
		// panel's buttons again.
		OnGUITapjoyPlacementCheck();
	}

	void OnGUITimer()
	{
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;

		float offset = 0.2f;	//オフセット.
		// Length of the countdown below, in seconds.
		int systemTime = 10;	//システム時刻.

		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "システム時間" ) )
		{
			m_ticks = AppUtil.GetNowSystemTime();
			m_dateTime = AppUtil.GetDiffTimeInDateTime( m_ticks );
		}

		//-------------------------.
		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "時間差取得" ) )
		{}

		//時刻取得が終わっていた場合.
		if( m_ticks != 0 )
		{
			// The remaining time is 10 minus the seconds elapsed since capture, floored at zero:
			// after 3 seconds it shows 00:00:07.
			long diffSec = AppUtil.GetDiffTimeInSystemTime( m_ticks, AppUtil.GetNowSystemTime() );
			double showSecTime = 0.0f;
			
			//残り秒数より、システム時刻の方が大きい場合.
			if( systemTime > diffSec )
			{
				showSecTime = systemTime - diffSec;
			}
			else
			{
				showSecTime = 0.0f;
			}
			
			//秒からTimeSpan形式を取得.
			TimeSpan timeSpan = TimeSpan.FromSeconds( showSecTime );		//経過時間.
			// Building a DateTime from the span's ticks lets the Hour/Minute/Second format below
			// display a duration.
			m_dateTime = new System.DateTime( timeSpan.Ticks );
		}
	
		//-------------------------.
		//日付、時間を表示.
		string str = string.Format("Ticks:{0} / {1:00}:{2:00}:{3:00}", m_ticks, m_dateTime.Hour, m_dateTime.Minute, m_dateTime.Second );
		GUILayout.Label( str );
	}




	void OnGUIItem()
	{
		if ( m_item_data == null ) {
			return;
		}

		foreach ( ItemData.Param param in m_item_data.list ) {
			string str = string.Format("item id: {0}, name: {1}, effect: {2}", param.m_id, param.m_name 
			);
			GUILayout.Label(str);
		}
	}

	void OnGUIMonster()
	{
		if ( m_monster_data == null ) {
			return;
		}
	}



	//ダイアログ表示確認.
	void UpdateDialog() {
		if ( m_dialog_window.IsOpen() == false ) {
		}
	}







	void StartMenuList() {
	}
	
	void UpdateMenuList() {
		// Only the first clicked button is handled per call, and it is reset so that each click is
		// reported once.
		foreach ( CommonButton button in m_button ) {
			if ( button.IsClick ) {
				
				Debug.Log("CLICK:" + button.name);
				
				button.ResetState();
				
				break;
			}
		}
	}

	void StartGauge() {
		m_gauge = gameObject.GetComponent<UiHpGauge>();
		m_gauge.Setup();
		m_gauge.Set( 100, 100 );
	}

	void OnGUIGauge() {
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;
		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "ゲージテスト" ) )
		{
			// Both values fall in 0..100 inclusive, because the int overload of Random.Range
			// excludes its upper bound, hence 101.
			int before = UnityEngine.Random.Range(0, 101);
			int after = UnityEngine.Random.Range(0, 101);
			m_gauge.Play( after, before );
		}
	}


	void StartSound() {
		
	}
	
	void OnGUISound() {
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;
		float offset = 0.2f;

		//-------------------------.
		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
		// Each handler returns right after its action, so the buttons below it are not drawn for
		// that GUI event.
		if( GUI.Button( rect, "PLAY" ) )
		{
			SoundUtil.RequestBgm("bgm_002");
			return;
		}


		//-------------------------.
		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "PAUSE" ) )
		{
			SoundManager.instance.BgmPause();
			return;
		}

		//-------------------------.
		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "STOP" ) )
		{
			SoundUtil.StopBgm();
			return;
		}

		//-------------------------.
		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "SE PLAY" ) )
		{
			SoundUtil.RequestSe( 0, "se_033" );
			return;
		}
	}


	void InitButtonTest2() {
        m_bgButtonObj = GameObject.Find("UI Root/ButtonSample1");
        m_okButtonObj = GameObject.Find("UI Root/ButtonSample2");

        // The second button is told not to react, which tests the disabled state.
        m_okButtonObj.GetComponent<CommonButton>().SetValidReaction( false );
	}

	void UpdateButtonTest2() {
        // The click flag stays set until ResetState, which is why each handler resets it after
        // logging.
        if (m_bgButtonObj.GetComponent<CommonButton>().IsClick) {
           Debug.Log("CLICK:BG");
           m_bgButtonObj.GetComponent<CommonButton>().ResetState();
        }
        if (m_okButtonObj.GetComponent<CommonButton>().IsClick) {
           Debug.Log("CLICK:OK");
           m_okButtonObj.GetComponent<CommonButton>().ResetState();
        }
	}

	void InitKeyboardTest() {
		m_uiUserName = GameObject.Find("UI Root/UserName").GetComponent<UILabel>();
		m_uiUserName.text = m_userName;
	}

	void UpdateKeyboardTest() {
		KeyboardManager manager = KeyboardManager.instance;
		// Three states per call: finished input is copied into the label, an idle keyboard is
		// opened with the current name, and during input SubString(13) is applied on every call.
		if( manager.IsDoneInput )
		{
			Debug.Log( "DONE" );
			m_userName = manager.OutputString( false );
			m_uiUserName.text = m_userName;
		}
		else
		{
			if( !manager.IsInput )
			{
				Debug.Log( "START" );
				manager.InputType = KeyboardManager.eInputType.DEFAULT;
				manager.InputString( m_userName );
			}
			else
			{
				manager.SubString( 13 );
			}
		}
	}


	void OnGUIEffect() {
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;
		float offset = 0.2f;

		// The emitter is looked up by path on every GUI event.
		EffectEmitterController2D e = GameObject.Find("UI EffectRoot/EffectEmitter").GetComponent<EffectEmitterController2D>();

		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "PLAY" ) )
		{
			e.Play();
		}

		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "STOP" ) )
		{
			e.Stop(false);
		}

	}

	void UpdateVirtualMoneyShop() {
		if( m_vmShopCtrl == null )
		{
			// The shop is opened once; when the controller reports it is no longer updating, the
			// reference is dropped and the next call opens it again.
			m_vmShopCtrl = (VirtualMoneyShopController)GetComponent(typeof(VirtualMoneyShopController));
			m_vmShopCtrl.Open( "UI Root Scroll", VirtualMoneyShopController.eType.HOME );
		}
		else
		{
			if( m_vmShopCtrl.IsUpdate == false )
			{
				m_vmShopCtrl = null;
			}
		}
	}

	void OnGUIServerTimer() {
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;
		float offset = 0.2f;
		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
        SystemTimeAPI api = ApiManager.instance.GetApiSystemTime;

		//途中なら.
		if( m_bConnect && api.isDone )
		{
			GUI.Label( rect, "Connecting..." );
			return;
		}
		else
		if( GUI.Button( rect, "時間取得" ) )
		{
            api.reset();
			// request() runs as a coroutine so the GUI keeps drawing while it waits; the state
			// label below shows its progress.
			StartCoroutine( api.request() );
			m_bConnect = true;
		}

		sx += offset;
		sy += offset;
        if( api.state == BaseAPIVege.State.SUCCESS )
        {
            // While the state is SUCCESS, the server time is copied through its ticks on every GUI
            // event.
            m_dateTime = new DateTime( api.GetDateTime.Ticks );
            Debug.Log( m_dateTime.Year + "/" + m_dateTime.Month + "/" + m_dateTime.Day + ":" + m_dateTime.Hour + ":" + m_dateTime.Minute + ":" + m_dateTime.Second );
		}

		sx += offset;
		sy += offset;
		GUI.Label( rect, "State:" + api.state );
	}

	void OnGUIComponentTest() {
		float sx = 0.0f;
		float sy = 0.2f;
		float ey = 0.9f;
		float iy = 1.0f;
		float offset = 0.2f;

		//-------------------------.
		Rect rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "ADD" ) )
		{
			Debug.Log(  "ADD" );
			// Each press adds another BillingStore component; SUB destroys the one that
			// GetComponent returns.
			gameObject.AddComponent<BillingStore>();
		}


		//-------------------------.
		sx += offset;
		sy += offset;
		rect = AppUtil.RectPercent( sx, ey, sy, iy );
		if( GUI.Button( rect, "SUB" ) )
		{
			Debug.Log(  "SUB" );
			BillingStore comp = (BillingStore)gameObject.GetComponent( typeof(BillingStore) );
			Destroy( comp );
			comp = null;
		}
	}





	void OnGUITapjoyPlacementCheck() {
		// Buttons are drawn only while no placement update is running; each button sits one offset
		// (0.1) lower than the one before, because sy and ey both move.
		TapjoyManager manager = TapjoyManager.instance;

		float sx = 0.0f;
		float sy = 0.0f;
		float ex = 0.2f;
		float ey = 0.1f;
		float offset = 0.1f;
		Rect rect = AppUtil.RectPercent( sx, sy, ex, ey );

		//-------------------------.
		//Tapjoyの情報に更新中のタイプがある.
		if( manager.IsUpdatePlacement )
		{
			GUI.Label( rect, "Update Placement..." );
		}
		else
		{
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "OfferWall" ) )
			{
				manager.RequestShowOffers();
				return;
			}
			
			sy += offset;
			ey += offset;
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "AddEquipmentSlot" ) )
			{
				manager.RequestPlacementHomeAddEquipmentSlot();
				return;
			}
			sy += offset;
			ey += offset;
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "Continue" ) )
			{
				manager.RequestPlacementHomeContinue();
				return;
			}
			sy += offset;
			ey += offset;
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "FreeGem" ) )
			{
				manager.RequestPlacementHomeFreeGem();
				return;
			}

			sy += offset;
			ey += offset;
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "SkipTime" ) )
			{
				manager.RequestPlacementWorkShopSkipTime();
				return;
			}

			sy += offset;
			ey += offset;
			rect = AppUtil.RectPercent( sx, sy, ex, ey );
			if( GUI.Button( rect, "ReturnBoot" ) )
			{
				SceneManager.instance.ChangeScene( SceneManager.SCENE_BOOT );
				return;
			}
		}
	}


	/**
	 * Truck - Purchase
	 */
	void OnGUITruckPurchase() {
		float sx = 0.0f;
		float sy = 0.0f;
		float ex = 0.2f;
		float ey = 0.1f;
		float offset = 0.1f;
		// Stays -1 if no button was pressed this GUI event; the buttons set 0 to 7 in order.
		int num = -1;	//-1なら未選択.
		Rect rect = AppUtil.RectPercent( sx, sy, ex, ey );
		
		//-------------------------.
		if( GUI.Button( rect, "BUY GEM_30" ) )
		{
			num = 0;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_90" ) )
		{
			num = 1;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_180" ) )
		{
			num = 2;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_330" ) )
		{
			num = 3;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_690" ) )
		{
			num = 4;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_1080" ) )
		{
			num = 5;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_1860" ) )
		{
			num = 6;
		}
		//-------------------------.
		sy += offset; ey += offset;
		rect = AppUtil.RectPercent( sx, sy, ex, ey );
		if( GUI.Button( rect, "BUY GEM_3900" ) )
		{
			num = 7;
		}
		
		
		//選択したら.
		if( num > -1 )
		{
			// Prices are indexed in parallel with the product id list, so entry num of each is
			// reported together, and the product list needs at least eight ids.
			int[] costArray = new int[]{ 120, 360, 720, 1200, 2400, 3400, 5400, 9800 };
			
			List<string> productIdList = BillingStoreDataManager.instance.GetProductIdList();
			Debug.Log( "ID:" + productIdList[ num ] + " / PRICE:" + costArray[ num ] );
			//購入をトラッキング.
			TapjoyManager.instance.RequestTrackPurchase( productIdList[ num ], costArray[ num ] );
		}
	}
}
