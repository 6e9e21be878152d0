/*
 * Plain container for floor-generation inputs: map size, room sizing, and the dungeon, floor,
 * treasure, trap, monster and strength table rows. Each field is public and also exposed by a
 * property with no extra logic, so both forms change the same value. DungeonDataInfo.Create fills
 * in the sizes and the dungeon row, and DungeonDataInfo.Update fills in the floor-specific rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonGenerationData {

	//ダンジョン生成用のパラメータクラス
	public int		m_mapWidth;
	public int		m_mapHeight;
	public int		m_minimumRoomSize;
	public int		m_marginBetweenRectRoom;
	/// <summary>
	/// Not derived here; DungeonDataInfo sets it to MinimumRoomSize plus twice
	/// MarginBetweenRectRoom (3 + 2 * 2 = 7), so changing either of those later leaves this value
	/// unchanged.
	/// </summary>
	public int		m_minimumRectSize;
	public DungeonData.Param				m_dungeonData;
	public DungeonFloorData.Param			m_dungeonFloorData;
	public DungeonFloorTreasureBoxTableData.Param	m_dungeonFloorTreasureBoxTableData;
	public DungeonFloorTrapTableData.Param	m_dungeonFloorTrapTableData;
	public DungeonFloorMonsterTableData.Param	m_dungeonFloorMonsterTableData;
	/// <summary>
	/// Holds whatever list is assigned, so changes to that list show through here.
	/// </summary>
	public List<MonsterStrengthTableData.Param> m_monsterStrengthTableData;

	#region プロパティ
	public int MapWidth{
		set{m_mapWidth = value;}
		get {return m_mapWidth;}
	}

	public int MapHeight{
		set{m_mapHeight = value;}
		get {return m_mapHeight;}
	}

	public int MinimumRoomSize{
		set{m_minimumRoomSize = value;}
		get {return m_minimumRoomSize;}
	}

	public int MarginBetweenRectRoom{
		set{m_marginBetweenRectRoom = value;}
		get {return m_marginBetweenRectRoom;}
	}

	public int MinimumRectSize{
		set{m_minimumRectSize = value;}
		get {return m_minimumRectSize;}
	}

	public DungeonData.Param DungeonData{
		set{m_dungeonData = value;}
		get {return m_dungeonData;}
	}

	public DungeonFloorData.Param DungeonFloorData{
		set{m_dungeonFloorData = value;}
		get {return m_dungeonFloorData;}
	}

	public DungeonFloorTreasureBoxTableData.Param DungeonFloorTreasureBoxTableData{
		set{m_dungeonFloorTreasureBoxTableData = value;}
		get {return m_dungeonFloorTreasureBoxTableData;}
	}

	public DungeonFloorTrapTableData.Param DungeonFloorTrapTableData{
		set{m_dungeonFloorTrapTableData = value;}
		get {return m_dungeonFloorTrapTableData;}
	}

	public DungeonFloorMonsterTableData.Param DungeonFloorMonsterTableData{
		set{m_dungeonFloorMonsterTableData= value;}
		get {return m_dungeonFloorMonsterTableData;}
	}

	public List<MonsterStrengthTableData.Param> MonsterStrengthTableData{
		set{m_monsterStrengthTableData = value;}
		get {return m_monsterStrengthTableData;}
	}



	#endregion
}
