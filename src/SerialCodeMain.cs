/*
 * Drives the serial-code screen as a chain of setup/update delegate pairs that the parent HomeMain
 * switches between through ChangeWaitButtonOutSide. Valid input with a live connection leads to a
 * server request that UpdateConnect polls. A returned numeric ID leads to the reward dialog. An
 * empty input, an error code, an unknown ID or an already-claimed code leads to the error dialog.
 * Both dialogs return to entry, and closing entry returns to the home screen. m_data carries the
 * server result or an error code from one state to the next, and m_bRecieved marks the
 * already-claimed case.
 */
using UnityEngine;
using System.Collections.Generic;
using ga;

//シリアルコードメイン.cs

public class SerialCodeMain{

	//============================================================================================================
	//メンバ変数:
	//============================================================================================================

	private HomeMain m_parent;			//親スクリプト
	private UiHome m_uiHome;

	private SerialCodeEntry m_serialCodeEntry = new SerialCodeEntry();	//シリアルコード入力処理

	/// <summary>
	/// Holds either a numeric ID string or one of the AppDefine error codes; SetupReward parses it
	/// again and SetupError matches it against the codes.
	/// </summary>
	private string m_data = string.Empty;			//送られてきたシリアルコード
	/// <summary>
	/// Kept across states so that entry reopens with the previous input after an error or reward;
	/// only StartSetupSerialCode clears it.
	/// </summary>
	private string m_serialCode = string.Empty;		//入力されたシリアルコード
	/// <summary>
	/// Set only when the code was already claimed locally; SetupError checks it before m_data, and
	/// SetupSerialCode clears it on every return to entry.
	/// </summary>
	private bool m_bRecieved;

	//============================================================================================================
	//初期化処理:
	//============================================================================================================

	//初期化
	public void Init(HomeMain i_parent){
		m_parent = i_parent;
		m_uiHome = m_parent.UiHome;
	}

	//============================================================================================================
	//メインルーチン:
	//============================================================================================================

	//セットアップ開始
	public void StartSetupSerialCode()
	{
		// A fresh start shows an empty field, while returns from the error and reward states call
		// SetupSerialCode directly and keep the old text.
		m_serialCode = string.Empty;
		var setup = new HomeMainBase.UpdateState(SetupSerialCode);
		setup();
	}

	//状態更新開始
	public void StartUpdateSerialCode(){
		var update = new HomeMainBase.UpdateState(UpdateSerialCode);
		update();
	}
	
	//セットアップ
	private void SetupSerialCode(){

		//広告を禁止
		m_parent.HomeCtrl.EnableAdGetPoint = false;
		m_uiHome.SetupButton((int)UiHome.eButtonSet.SERIAL_CODE);
		// Home buttons stop reacting for as long as the serial-code flow runs; ads are re-enabled
		// only on the close path below.
		m_parent.HomeButton.SetValidButtonReaction(false);

		//シリアルコード入力処理開始
		m_serialCodeEntry.StartEntrySerialCode(m_serialCode);

		m_bRecieved = false;
	}

	//状態更新
	private void UpdateSerialCode(){

		//シリアルコード入力処理更新
		m_serialCodeEntry.UpdateMain();

		//処理が終わった場合
		if(m_serialCodeEntry.IsEnd == true){
			
			// The parent's clicked button is cleared whether the entry was closed or submitted.
			m_parent.ClickedButton = null;
			
			//処理の結果次第で状態を変換させる
			if(m_serialCodeEntry.IsClose == false){
				
				m_serialCode = m_serialCodeEntry.InputOutput;
				
				//データが空じゃない場合
				if(m_serialCode.Equals(string.Empty) == false){
					
					//通信チェック
					if(ga.NetworkUtil.isConnected == false){
						
						//Wifi設定アラートを閉じる
						ga.SingletonMono<WaitDialogWindow>.instance.StopConnecting();	
						
						//Wifi設定アラートを開く
						m_parent.ChangeErrorNotConnectDevice(
							new HomeMainBase.UpdateState(this.UpdateSerialCode),
							new HomeMainBase.UpdateState(this.SetupSerialCode)
						);
					}
					else{
						m_parent.ChangeWaitButtonOutSide(
							new HomeMainBase.UpdateState(this.UpdateConnect),
							new HomeMainBase.UpdateState(this.SetupConnect)
						);
					}
				}
				else{			
					m_data = AppDefine.SERIAL_CODE_ERR_MISTAKE;
					
					//待ち受けボタンに遷移する
					m_parent.ChangeWaitButtonOutSide(
						new HomeMainBase.UpdateState(this.UpdateError),
						new HomeMainBase.UpdateState(this.SetupError)
					);
				}
			}
			else{
				
				//広告を許可
				m_parent.HomeCtrl.EnableAdGetPoint = true;
				
				//Homeメインに遷移する
				m_parent.ChangeHomeMain();
			}
		}
	}
	
	//接続動作のセットアップ処理
	private void SetupConnect(){
		
		//通信クラスを初期化する
		ga.SingletonMono<SerialCodeManager>.instance.Initialize();
		
		//通信を開始する
		ga.SingletonMono<SerialCodeManager>.instance.Request(m_serialCodeEntry.InputOutput, false);
		
		//通信中画面を出す
		ga.SingletonMono<WaitDialogWindow>.instance.StartConnecting();
	}

	//接続動作の更新処理
	private void UpdateConnect(){

		//通信クラスを取得
		SerialCodeManager manager = ga.SingletonMono<SerialCodeManager>.instance;

		//通信が完了していない場合
		if(manager.IsDone() == false){
			// Polled on every update until the request finishes; no state changes meanwhile.
			return;
		}
		
		//通信中画面を閉じる
		ga.SingletonMono<WaitDialogWindow>.instance.StopConnecting();

		//処理結果を取得する
		m_data = manager.GetResponseData();

		//エラーの場合
		if(m_data.Equals(string.Empty) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_USED) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_HASH) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_OTHER) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_PARAM) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_MISTAKE) == true){
			
			//エラー処理に遷移する
			m_parent.ChangeWaitButtonOutSide(
				new HomeMainBase.UpdateState(this.UpdateError),
				new HomeMainBase.UpdateState(this.SetupError)
			);			
		}
		else{

			//正常ならシリアルコードIDが返ってくる
			int serialCodeId = int.Parse(m_data);

			//ローカルにシリアルコード情報が無い場合はエラー処理に遷移する
			if(ga.SingletonMono<SerialCodeDataManager>.instance.GetSerialCodeData(serialCodeId) == null){
				// An ID the server accepts but the local table lacks is reported as ERR_OTHER.
				m_data = AppDefine.SERIAL_CODE_ERR_OTHER;
				m_parent.ChangeWaitButtonOutSide(
					new HomeMainBase.UpdateState(this.UpdateError),
					new HomeMainBase.UpdateState(this.SetupError)
				);
				return;
			}

			GameManager gameMgr = ga.SingletonMono<GameManager>.instance;
			// Registration comes before GetSerialCodeStateData so that the lookup below is for a
			// registered ID.
			gameMgr.RegistSerialCodeState(serialCodeId);
		
			SerialCodeStateData data = gameMgr.GetSerialCodeStateData(serialCodeId);

			//一回も入力してない場合
			if(data.State != AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED){

				//受け取り済みにする
				data.State = AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED;

				//報酬受け取る処理に遷移する
				m_parent.ChangeWaitButtonOutSide(
					new HomeMainBase.UpdateState(this.UpdateReward),
					new HomeMainBase.UpdateState(this.SetupReward)
				);

				//アイテム履歴を登録
				SerialCodeManager uidManager = ga.SingletonMono<SerialCodeManager>.instance;
				// A second request with the flag set to true is sent after the reward state is
				// queued; this class does not poll it for completion.
				uidManager.Request(m_serialCodeEntry.InputOutput, true);
			}
			else{

				m_bRecieved = true;
			
				//受け取った場合のエラー処理に遷移する
				m_parent.ChangeWaitButtonOutSide(
					new HomeMainBase.UpdateState(this.UpdateError),
					new HomeMainBase.UpdateState(this.SetupError)
				);
			}
		}
	}

	//報酬受け取りのセットアップ
	private void SetupReward(){

		//テキストデータを作成
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = null;

		//シリアルコードIDからアイテム情報を取得する
		int serialCodeId = int.Parse(m_data);
		SerialCodeData.Param serialCodeInfo = ga.SingletonMono<SerialCodeDataManager>.instance.GetSerialCodeData(serialCodeId);
		ItemData.Param itemData = ga.SingletonMono<ItemDataManager>.instance.GetItemData(serialCodeInfo.m_presentItemId);
			
		//報酬テキスト
		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		textData.Text = string.Format(textDataMgr.GetTextData("h_0034").m_text, itemData.m_name, serialCodeInfo.m_presentItemNum);
		textDataList.Add(textData);

		//アイテム登録
		UserData userData = ga.SingletonMono<GameManager>.instance.UserData;
		// The item is granted in setup, not update, so it is added once per entry into the reward
		// state.
		userData.AddItem(userData.ItemList, serialCodeInfo.m_presentItemId, serialCodeInfo.m_presentItemNum, true);

		//ダイアログ表示
		m_uiHome.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, null);
		
		//タッチ復帰を抑制
		ga.SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	//報酬受け取りの更新
	private void UpdateReward(){
		
		//タッチ復帰した場合
		if(ga.SingletonMono<UiTouchChecker>.instance.IsInValidClick() == true){

			//指を離したままで有効
			m_parent.ClickedButton = null;
			
			//シリアルコード入力に遷移する
			m_parent.ChangeWaitButtonOutSide(
				new HomeMainBase.UpdateState(this.UpdateSerialCode),
				new HomeMainBase.UpdateState(this.SetupSerialCode)
			);
			
			//タッチ復帰を抑制
			ga.SingletonMono<UiTouchChecker>.instance.ResetState();

			return;
		}

		DialogWindowManager.eButton button = m_uiHome.ClickWindow();
		
		//キャンセルボタンOKボタンが押されてたら
		if(button == DialogWindowManager.eButton.C || button == DialogWindowManager.eButton.CLOSE){

			//指を離したままで有効
			m_parent.ClickedButton = m_uiHome.GetButtonWindow(button);
			
			//シリアルコード入力に遷移する
			m_parent.ChangeWaitButtonOutSide(
				new HomeMainBase.UpdateState(this.UpdateSerialCode),
				new HomeMainBase.UpdateState(this.SetupSerialCode)
			);
		}
	}

	//エラー表示のセットアップ
	private void SetupError(){

		//テキストデータを作成
		var textDataList = new List<DialogWindow.TextData>();
		TextDataManager textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		var textData = new DialogWindow.TextData();
		
		textData.ObjName = "Txt";

		//受け取り済みだった場合
		if(m_bRecieved == true){

			textData.Text = textDataMgr.GetTextData("h_0035").m_text;
		}
		//処理中にエラーが起こったら
		else if(m_data.Equals(string.Empty) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_OTHER) == true
		){
			textData.Text = textDataMgr.GetTextData("c_1606").m_text;
		}
		//使用済みだったら
		else if(m_data.Equals(AppDefine.SERIAL_CODE_ERR_USED) == true){
			textData.Text = textDataMgr.GetTextData("h_0032").m_text;
		}
		//入力値が間違ってたら
		else if(m_data.Equals(AppDefine.SERIAL_CODE_ERR_MISTAKE) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_HASH) == true
		|| m_data.Equals(AppDefine.SERIAL_CODE_ERR_PARAM) == true
		){
			textData.Text = textDataMgr.GetTextData("h_0033").m_text;
		}

		//テキストデータをリストに追加
		textDataList.Add(textData);
		
		//ダイアログ表示
		m_uiHome.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, null);
		
		//タッチ復帰を抑制
		ga.SingletonMono<UiTouchChecker>.instance.ResetState();
	}
	
	//エラー表示の更新処理
	private void UpdateError(){
		
		//タッチ復帰した場合
		if(ga.SingletonMono<UiTouchChecker>.instance.IsInValidClick() == true){
			
			//指を離したままで有効
			m_parent.ClickedButton = null;
			
			//シリアルコード入力に遷移する
			m_parent.ChangeWaitButtonOutSide(
				new HomeMainBase.UpdateState(this.UpdateSerialCode),
				new HomeMainBase.UpdateState(this.SetupSerialCode)
			);
			
			//タッチ復帰を抑制
			ga.SingletonMono<UiTouchChecker>.instance.ResetState();
			return;
		}
		
		DialogWindowManager.eButton button = m_uiHome.ClickWindow();
		
		//キャンセル
		if(button != DialogWindowManager.eButton.INVALID){

			//指を離したままで有効
			m_parent.ClickedButton = m_uiHome.GetButtonWindow(button);
			
			//シリアルコード入力処理に遷移する
			m_parent.ChangeWaitButtonOutSide(
				new HomeMainBase.UpdateState(this.UpdateSerialCode),
				new HomeMainBase.UpdateState(this.SetupSerialCode)
			);
		}
	}
}
