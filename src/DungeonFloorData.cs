/*
 * Stores floor generation settings as rows in a Unity asset list: dungeon link, floor span and
 * turn value, map size, and counts for rooms, treasure boxes, enemies and traps. It also holds
 * rates and light and texture ids. All 24 fields are ints, and the copy constructor assigns every
 * one, so a copy shares no state with its source.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonFloorData : ScriptableObject {
	public List<Param>	list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int	m_id;
		public int	m_dungeonId;
		public int	m_floorBegin;
		public int	m_floorEnd;
		public int	m_floorTurn;
		public int	m_floorWidth;
		public int	m_floorHeight;
		/// <summary>
		/// Each min and max pair here is stored as given; nothing in this class checks that the
		/// minimum does not exceed the maximum.
		/// </summary>
		public int	m_minRoomNum;
		public int	m_maxRoomNum;
		public int	m_maxRoomRangeHeight;
		public int	m_maxRoomRangeWidth;
		public int	m_minTreasureBoxNum;
		public int	m_maxTreasureBoxNum;
		public int	m_relotteryRate;
		public int	m_maxRelotteryNum;
		public int	m_minAppearEnemyNum;
		public int	m_maxAppearEnemyNum;
		public int	m_ratePopEnemy;
		public int	m_rateAppearMonsterHouse;
		public int	m_minTrapNum;
		public int	m_maxTrapNum;
		public int	m_pointLightId;
		public int	m_ambientLightId;
		public int	m_textureId;

		public Param() {
		}

		/// <summary>
		/// Values pass through unchanged, with no clamping or validation.
		/// </summary>
		public Param( Param i_param ){
			m_id					= i_param.m_id;				
			m_dungeonId				= i_param.m_dungeonId;			
			m_floorBegin			= i_param.m_floorBegin;			
			m_floorEnd				= i_param.m_floorEnd;			
			m_floorTurn				= i_param.m_floorTurn;			
			m_floorWidth			= i_param.m_floorWidth;			
			m_floorHeight			= i_param.m_floorHeight;			
			m_minRoomNum			= i_param.m_minRoomNum;			
			m_maxRoomNum			= i_param.m_maxRoomNum;			
			m_maxRoomRangeHeight	= i_param.m_maxRoomRangeHeight;		
			m_maxRoomRangeWidth		= i_param.m_maxRoomRangeWidth;		
			m_minTreasureBoxNum		= i_param.m_minTreasureBoxNum;		
			m_maxTreasureBoxNum		= i_param.m_maxTreasureBoxNum;		
			m_relotteryRate			= i_param.m_relotteryRate;		
			m_maxRelotteryNum		= i_param.m_maxRelotteryNum;		
			m_minAppearEnemyNum		= i_param.m_minAppearEnemyNum;		
			m_maxAppearEnemyNum		= i_param.m_maxAppearEnemyNum;		
			m_ratePopEnemy			= i_param.m_ratePopEnemy;		
			m_rateAppearMonsterHouse = i_param.m_rateAppearMonsterHouse;	
			m_minTrapNum			= i_param.m_minTrapNum;		
			m_maxTrapNum			= i_param.m_maxTrapNum;		
			m_pointLightId			= i_param.m_pointLightId;		
			m_ambientLightId		= i_param.m_ambientLightId;		
			m_textureId				= i_param.m_textureId;			
		}
	}
}
