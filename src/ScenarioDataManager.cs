using ga;


/// <summary>
/// シナリオデータ管理クラス
/// </summary>
/// <remarks>
/// none
/// </remarks>
public class ScenarioDataManager : SingletonMono<ScenarioDataManager>
{
	//--------------------------------------------------
	// メンバー変数
	public TextData			m_scenarioTextData;		///< シナリオテキストデータ
	public ScenarioData		m_scenarioData;			///< シナリオデータ


	//--------------------------------------------------
	/// <summary>
	/// シナリオテキストデータ取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>シナリオテキストデータ情報</returns>
	public TextData.Param GetScenarioTextData(	int i_id )	///< 検索に使用する値
	{
		// Find returns null when no id matches, and the callers then read .m_text without
		// checking.
		TextData.Param ret = m_scenarioTextData.list.Find(
			p => p.m_id == i_id
		);
		return ret;
	}
	//--------------------------------------------------
	/// <summary>
	/// シナリオデータ取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>シナリオテキストデータ情報</returns>
	public ScenarioData.Param GetScenarioData(	int i_dungeonId,	///< 検索に使用する値
												int i_floorNum,		///< 検索に使用する値
												int i_condition		///< 検索に使用する値
	)
	{
		// Matches on all three keys; only the first match is returned, or null when there is none.
		ScenarioData.Param ret = m_scenarioData.list.Find(
			p => ((p.m_dungeonId == i_dungeonId) && (p.m_floorNum == i_floorNum) && (p.m_condition == i_condition))
		);

		return ret;
	}


	//--------------------------------------------------
	/// <summary>
	/// シナリオテキストデータ設定
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void SetScenarioTextData(	TextData i_data	)	///< シナリオテキストデータ
	{
		m_scenarioTextData = i_data;
	}
	//--------------------------------------------------
	/// <summary>
	/// シナリオデータ設定
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void SetScenarioData(	ScenarioData i_data	)	///< シナリオデータ
	{
		m_scenarioData = i_data;
	}
}
