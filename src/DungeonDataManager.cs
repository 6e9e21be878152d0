/*
 * Singleton that holds the loaded dungeon, floor, monster, treasure-box, trap and monster-strength
 * tables, and answers lookups by id with a linear List.Find. Each table arrives through its Set
 * method. Every getter dereferences its stored table, so a lookup made before that table is set
 * throws NullReferenceException. A lookup that matches nothing returns null, so callers must check
 * the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonDataManager : ga.SingletonMono<DungeonDataManager> {
	public DungeonData                   m_data;
	public DungeonFloorData              m_floorData;
	public DungeonFloorMonsterTableData  m_monsterTableData;
	public DungeonFloorTreasureBoxTableData  m_treasureBoxTableData;
	public DungeonFloorTrapTableData     m_trapTableData;
	public TrapData                      m_trapData;
	public MonsterStrengthTableData      m_monsterStrengthTableData;

 		
	public List<DungeonData.Param> DungeonDataList {
		get { return this.m_data.list; }
	}
	
	public DungeonData.Param GetDungeonData(int i_id) {
		// Returns the first entry with this id; any later duplicates are never reached.
		DungeonData.Param l_data = this.m_data.list.Find(p => p.m_id == i_id);
		return l_data;
	}

	public List<DungeonFloorData.Param> DungeonFloorDataList {
		get { return this.m_floorData.list; }
	}
	
	public DungeonFloorData.Param GetDungeonFloorData(int i_dungeonId, int i_floorNum) {
		// Floor entries act as bands: the first entry for the dungeon whose last floor is at or
		// above i_floorNum wins, so entries must be ordered by ascending m_floorEnd. For example,
		// with bands ending at 5 and 10, floor 7 skips the 5 band and returns the 10 band, while
		// floor 11 returns null.
		DungeonFloorData.Param l_data = this.m_floorData.list.Find(p => p.m_dungeonId == i_dungeonId && p.m_floorEnd >= i_floorNum); 
		return l_data;
	}

	public List<DungeonFloorMonsterTableData.Param> DungeonFloorMonsterTableDataList {
		get { return this.m_monsterTableData.list; }
	}
	
	public DungeonFloorMonsterTableData.Param GetDungeonFloorMonsterTableData(int i_floorId) {
		// Keyed by the floor entry's id, not by floor number; the first match wins.
		DungeonFloorMonsterTableData.Param l_data = this.m_monsterTableData.list.Find(p => p.m_floorId == i_floorId);
		return l_data;
	}
	
	public DungeonFloorTreasureBoxTableData.Param GetDungeonFloorTreasureBoxTableData(int i_floorId) {
		DungeonFloorTreasureBoxTableData.Param l_data = this.m_treasureBoxTableData.list.Find(p => p.m_floorId == i_floorId);
		return l_data;
	}
	public DungeonFloorTrapTableData.Param GetDungeonFloorTrapTableData(int i_floorId) {
		DungeonFloorTrapTableData.Param l_data = this.m_trapTableData.list.Find(p => p.m_floorId == i_floorId);
		return l_data;
	}
	public TrapData.Param GetTrapData(int i_id) {
		TrapData.Param l_data = this.m_trapData.list.Find(p => p.m_id == i_id);
		return l_data;
	}
	
	public MonsterStrengthTableData.Param
			GetMonsterStrengthTableData(int i_id)
	{
		MonsterStrengthTableData.Param l_data
				= this.m_monsterStrengthTableData.list.Find(p => p.m_id == i_id);
		return l_data;
	}
	
	/// <summary>
	/// Replaces the whole table; lists handed out earlier by the list properties still refer to the
	/// old table.
	/// </summary>
	public void SetDungeonData(DungeonData i_data) {
		this.m_data = i_data;
	}
	public void SetDungeonFloorData(DungeonFloorData i_data) {
		this.m_floorData = i_data;
	}
	public void SetDungeonFloorMonsterTableData(DungeonFloorMonsterTableData i_data) {
		this.m_monsterTableData = i_data;
	}
	public void SetDungeonFloorTreasureBoxTableData(DungeonFloorTreasureBoxTableData i_data) {
		this.m_treasureBoxTableData = i_data;
	}
	public void SetDungeonFloorTrapTableData(DungeonFloorTrapTableData i_data) {
		this.m_trapTableData = i_data;
	}
	public void SetTrapData(TrapData i_data) {
		this.m_trapData = i_data;
	}
	public void SetMonsterStrengthTableData(MonsterStrengthTableData i_data) {
		this.m_monsterStrengthTableData = i_data;
	}
}
