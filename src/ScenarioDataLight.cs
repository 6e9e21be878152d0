/// <summary>
///シナリオデータクラス汎用
/// </summary>
/// <remarks>
/// セーブデータ内にデータを保存しているものがある
/// </remarks>
public class ScenarioDataLight
{
	//--------------------------------------------------
	// プロパティ
	public int		m_dungeonId;		///< ダンジョンID
	/// <summary>
	/// A dungeon id of 0 marks an unused entry and ends the search in ScenarioManager.
	/// </summary>
	public int		m_floorNum;			///< フロア番号
	public int		m_condition;		///< 発動条件

	public int		DungeonId		{ get { return m_dungeonId; } set { m_dungeonId = value; } }		///< ダンジョンID
	public int		FloorNum		{ get { return m_floorNum; } set { m_floorNum = value; } }			///< フロア番号
	public int		Condition		{ get { return m_condition; } set { m_condition = value; } }		///< 発動条件

	//--------------------------------------------------
	/// <summary>
	/// リセット
	/// </summary>
	/// <value></value>
	public void Reset()	///< なし
	{
		// Zeroing the dungeon id makes this entry an end marker again.
		m_dungeonId		= 0;
		m_floorNum		= 0;
		m_condition		= 0;
	}
}
