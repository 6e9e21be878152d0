using System.Collections.Generic;
using ga;
using UnityEngine;


/// <summary>
/// シナリオ管理クラス
/// </summary>
/// <remarks>
/// none
/// </remarks>
public class ScenarioManager : SingletonMono<ScenarioManager>
{
	//--------------------------------------------------
	// メンバー変数
	private	ScenarioData.Param	m_data;					///< 実行データ
	/// <summary>
	/// While this is true, ScenarioStart ignores new requests.
	/// </summary>
	private bool				m_bExec;				///< シナリオの実行中か
	private bool				m_bReaded;				///< 既に再生済みか
	private int					m_currentTextId;		///< 表示中のシナリオ文章ID
	/// <summary>
	/// Loaded lazily from GameManager; 0 means the count has not been read yet, so with no played
	/// scenarios the count is read again on every start.
	/// </summary>
	private int					m_dataCount;			///< 表示済みシナリオ数


	//--------------------------------------------------
	/// <summary>
	/// シナリオ開始
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void ScenarioStart(	int i_dungeonId,	///< 検索情報
								int i_floorNum,		///< 検索情報
								int i_condition		///< 検索情報
	)
	{
		if ( m_bExec )
		{
			return;
		}

		// 初期化
		m_bExec				= false;
		m_bReaded			= false;
		m_data				= null;
		m_currentTextId		= 0;
		// Counting runs only while the cached count is zero.
		if ( m_dataCount == 0 )
		{
			m_dataCount = GetScenarioDataCount();
		}

		// チェック
		if ( !IsReadText( i_dungeonId, i_floorNum, i_condition ) )
		{
			return;
		}

		// データ取得
		m_data = GetData( i_dungeonId, i_floorNum, i_condition );
		if ( m_data == null )
		{
			return;
		}

		// 再生
		m_currentTextId		= m_data.m_startTextId;
		m_bExec				= true;
		SetUpScenarioText();
	}

	//--------------------------------------------------
	/// <summary>
	/// 表示中のウインドウのクリック更新
	/// </summary>
	/// <remarks>
	/// 実効中の場合のみ確認
	/// </remarks>
	/// <returns>none</returns>
	public void UpdateScenarioWindow()
	{
		DialogWindowManager.eButton ret = DialogWindowUtil.ClickWindow();
		if ( ret != DialogWindowManager.eButton.INVALID )
		{
			// シナリオ再生番号を加算
			m_currentTextId++;
			// Text ids from m_startTextId to m_endTextId are shown one per click. For example,
			// start 10 and end 12 shows three pages.
			if ( m_currentTextId > m_data.m_endTextId )
			{
				m_bExec = false;
				DialogWindowUtil.CloseWindow();

				// シナリオ情報を保存
				if ( !m_bReaded )
				{
					AddScenarioDataLight( m_data.m_dungeonId, m_data.m_floorNum, m_data.m_condition );
				}
			}
			else
			{
				SetUpScenarioText();
			}
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// ウィンドウセットアップ
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	private void SetUpScenarioText()
	{
		if ( m_data == null )
		{
			return;
		}

		// テキストの登録
		List< DialogWindow.TextData > textDataAry = new List< DialogWindow.TextData >();
		DialogWindow.TextData wkData;

		wkData			= new DialogWindow.TextData();
		// The object names must match the children of the dialog prefab.
		wkData.ObjName	= "TitTxt";
		wkData.Text		= string.Empty;
		textDataAry.Add( wkData );

		wkData			= new DialogWindow.TextData();
		wkData.ObjName	= "Txt";
		wkData.Text		= SingletonMono<ScenarioDataManager>.instance.GetScenarioTextData(m_currentTextId).m_text;
		textDataAry.Add( wkData );

		DialogWindowUtil.OpenWindow(	DialogWindowManager.eType.L_OK_NONE_TITLE,
						textDataAry,
						0,
						"se_002B",
						"se_003"
		);
	}

	//--------------------------------------------------
	/// <summary>
	/// シナリオ実行中かどうか
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>実行中: true, 休止中: false</returns>
	public bool IsExec()
	{
		// シナリオの有効状態
		return m_bExec;
	}

	//--------------------------------------------------
	/// <summary>
	/// 既に再生済みかどうか
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>再生済み: true, 未再生: false</returns>
	private bool IsReaded()
	{
		// 再生済みかどうか
		return m_bReaded;
	}

	//--------------------------------------------------
	/// <summary>
	/// 再生済みシナリオデータの数を取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>再生済みシナリオデータの数</returns>
	private int GetScenarioDataCount()
	{
		int count = 0;
		ScenarioDataLight[] wkAry = SingletonMono<GameManager>.instance.ScenarioDataLight;
		foreach ( ScenarioDataLight wkD in wkAry )
		{
			// Entries are filled from the front, so the first zero id ends the count.
			if ( wkD.m_dungeonId == 0 )
			{
				break;
			}
			count++;
		}
		return count;
	}
	//--------------------------------------------------
	/// <summary>
	/// 再生済みかどうか
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>再生済み: true, 未再生: false</returns>
	private bool CheckReaded(	int i_dungeonId,	///< 検索情報
								int i_floorNum,		///< 検索情報
								int i_condition		///< 検索情報
	)
	{
		ScenarioDataLight[] wkAry = SingletonMono<GameManager>.instance.ScenarioDataLight;
		foreach ( ScenarioDataLight wkD in wkAry )
		{
			if ( wkD.m_dungeonId == 0 )
			{
				break;
			}
			if (	wkD.m_dungeonId == i_dungeonId
				&&	wkD.m_floorNum == i_floorNum
				&&	wkD.m_condition == i_condition
			)
			{
				return true;
			}
		}

		return false;
	}
	//--------------------------------------------------
	/// <summary>
	/// 再生済みシナリオデータを登録
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	private void AddScenarioDataLight(	int i_dungeonId,	///< 登録情報
										int i_floorNum,		///< 登録情報
										int i_condition		///< 登録情報
	)
	{
		ScenarioDataLight[] wkAry = SingletonMono<GameManager>.instance.ScenarioDataLight;

		// When the list is full the scenario still plays but is not remembered, so it is counted
		// as unread next time.
		if ( m_dataCount >= AppDefine.SAVE_SCENARIO_NUM )
		{
			Debug.Log( "[E]シナリオデータ数がセーブデータ格納数を超えている" );
			return;
		}
		
		// Writes into the next free slot, the one after the last entry counted.
		ScenarioDataLight wkD = wkAry[m_dataCount];
		wkD.DungeonId		= i_dungeonId;
		wkD.FloorNum		= i_floorNum;
		wkD.Condition		= i_condition;
		m_dataCount++;
	}
	//--------------------------------------------------
	/// <summary>
	/// テキストを読む必要があるかどうか
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>テキストを読む必要がある: true</returns>
	private bool IsReadText(	int i_dungeonId,	///< 検索情報
								int i_floorNum,		///< 検索情報
								int i_condition		///< 検索情報
	)
	{
		// 再生されているかどうか
		m_bReaded = CheckReaded( i_dungeonId, i_floorNum, i_condition );
		if ( m_bReaded )
		{
			bool wk = SingletonMono<GameManager>.instance.Option.EnableStoryRead;
			// A read scenario is skipped when replay is off, except in the tutorial dungeon, where
			// it always plays.
			if ( !wk && (i_dungeonId != AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID) )
			{
				return false;
			}
		}

		return true;
	}
	//--------------------------------------------------
	/// <summary>
	/// 検索用データ取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>シナリオデータ</returns>
	public ScenarioData.Param GetData(	int i_dungeonId,	///< 検索情報
										int i_floorNum,		///< 検索情報
										int i_condition		///< 検索情報
	)
	{
		return SingletonMono<ScenarioDataManager>.instance.GetScenarioData(	i_dungeonId,
																i_floorNum,
																i_condition
		);
	}
	public ScenarioData.Param GetData()
	{
		return m_data;
	}
}
