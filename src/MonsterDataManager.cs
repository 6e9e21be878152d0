/*
 * Holds the monster tables and builds enemy instances from them. CreateEnemyData looks up a
 * monster's row and finds the current dungeon floor's entry for it, which it stores in
 * m_floorMonsterTableData. That entry can override the action and weak point tables and drives the
 * Decide methods that roll the weak point frame count, strength and drop item. Because that field
 * is shared, each creation overwrites it and the Decide methods must run after it is set. Table
 * data arrives through the setters.
 */
using System.Collections.Generic;
using ga;
using UnityEngine;

public class MonsterDataManager : SingletonMono<MonsterDataManager>
{
	public MonsterData m_data;
	public MonsterActionData m_action_data;
	public MonsterActionTableData m_action_tbl_data;
	public MonsterWeakPointTableData m_weak_point_tbl_data;
	public MonsterDropItemTableData m_drop_item_tbl_data;
	public MonsterDisplayData m_monster_display_tbl_data;
	public MonsterStrengthCriteriaData m_strength_criteria_data;
	/// <summary>
	/// HP multipliers indexed by weak point frame count minus one, e.g. 2 frames give 0.3.
	/// </summary>
	private float[] m_weakPointReviseTable = new float[4]
	{
		0.5f,
		0.3f,
		1f,
		1.5f
	};
	private DungeonFloorMonsterTableData.Detail m_floorMonsterTableData;
	/// <summary>
	/// Reused cumulative-rate list for drop rolls, cleared at the start of each roll.
	/// </summary>
	private List<RateData> m_rateDataList;

	public int GetMonsterDataNum()
	{
		return m_data.list.Count;
	}

	public EnemyData CreateEnemyData(int i_id, bool i_isBoss = false, SaveDungeonEnemyData i_sd = null)
	{
		EnemyData enemyData = new EnemyData();
		MonsterData.Param monsterData = GetMonsterData(i_id);
		enemyData.BaseParam = new MonsterData.Param(monsterData);
		m_floorMonsterTableData = GetFloorMonsterTableData(enemyData, i_isBoss);
		// An override id of 0 means the monster's own action table is used.
		int actionTableId = ((m_floorMonsterTableData.m_overwriteActionTableId != 0) ? m_floorMonsterTableData.m_overwriteActionTableId : monsterData.m_actionTableId);
		MonsterActionTableData.Param monsterActionTableData = GetMonsterActionTableData(actionTableId);
		enemyData.Action.MonsterActionTableParam = new MonsterActionTableData.Param(monsterActionTableData);
		for (int i = 0; i < monsterActionTableData.m_actionId.Length; i++)
		{
			MonsterActionData.Param monsterActionData = GetMonsterActionData(monsterActionTableData.m_actionId[i]);
			enemyData.Action.MonsterActionData[i] = new MonsterActionData.Param(monsterActionData);
		}
		// Same rule as the action table: a floor override of 0 falls back to the monster's own
		// weak point table.
		int weakPointTableId = ((m_floorMonsterTableData.m_overwriteWeakPointTableId != 0) ? m_floorMonsterTableData.m_overwriteWeakPointTableId : monsterData.m_weakPointTableId);
		MonsterWeakPointTableData.Param monsterWeakPointTableData = GetMonsterWeakPointTableData(weakPointTableId);
		enemyData.WeakPointTableParam = new MonsterWeakPointTableData.Param(monsterWeakPointTableData);
		MonsterDropItemTableData.Param monsterDropItemTableData = GetMonsterDropItemTableData(monsterData.m_itemDropTableId);
		enemyData.DropItemTableParam = new MonsterDropItemTableData.Param(monsterDropItemTableData);
		if (i_sd != null)
		{
			// Restored enemies take their frame count and drop item from the save. Strength is
			// still recomputed because the HP multiplier depends on the frame count.
			enemyData.WeakPointFrameNum = i_sd.m_weakPointNum;
			enemyData.DropItem.Id = i_sd.m_dropItemData.m_itemId;
			enemyData.DropItem.HaveNum = i_sd.m_dropItemData.m_itemNum;
			DecideStrengthRevise(enemyData);
		}
		else
		{
			// The frame count must be set before DecideStrengthRevise, which indexes the HP table
			// by it.
			DecideWeakPointFrameNum(enemyData);
			DecideStrengthRevise(enemyData);
			DecideDropItem(enemyData);
		}
		return enemyData;
	}

	public MonsterData.Param GetMonsterData(int i_id)
	{
		// Returns the first row with a matching id, so any later duplicates are ignored.
		MonsterData.Param param = m_data.list.Find((MonsterData.Param p) => p.m_id == i_id);
		return param;
	}

	public List<MonsterData.Param> MonsterDataList => m_data.list;

	public MonsterActionData.Param GetMonsterActionData(int i_id)
	{
		MonsterActionData.Param param = m_action_data.list.Find((MonsterActionData.Param p) => p.m_id == i_id);
		return param;
	}

	public MonsterActionTableData.Param GetMonsterActionTableData(int i_id)
	{
		MonsterActionTableData.Param param = m_action_tbl_data.list.Find((MonsterActionTableData.Param p) => p.m_id == i_id);
		return param;
	}

	public MonsterWeakPointTableData.Param GetMonsterWeakPointTableData(int i_id)
	{
		MonsterWeakPointTableData.Param param = m_weak_point_tbl_data.list.Find((MonsterWeakPointTableData.Param p) => p.m_id == i_id);
		return param;
	}

	public MonsterDropItemTableData.Param GetMonsterDropItemTableData(int i_id)
	{
		MonsterDropItemTableData.Param param = m_drop_item_tbl_data.list.Find((MonsterDropItemTableData.Param p) => p.m_id == i_id);
		return param;
	}

	public MonsterDisplayData.Param GetMonsterDisplayData(int i_id)
	{
		MonsterDisplayData.Param param = m_monster_display_tbl_data.list.Find((MonsterDisplayData.Param p) => p.m_id == i_id);
		return param;
	}

	public MonsterStrengthCriteriaData.Param GetStrengthCriteriaData(int i_index)
	{
		// Looked up by list position, not by id.
		return m_strength_criteria_data.list[i_index];
	}

	private DungeonFloorMonsterTableData.Detail GetFloorMonsterTableData(EnemyData i_enemy, bool i_isBoss = false)
	{
		// Reads the floor monster table of the dungeon currently being generated.
		DungeonFloorMonsterTableData.Param dungeonFloorMonsterTableData = SingletonMono<GameManager>.instance.DungeonDataInfo.GetDungeonGenerationData.DungeonFloorMonsterTableData;
		DungeonFloorMonsterTableData.Detail[] details = dungeonFloorMonsterTableData.m_detail;
		foreach (DungeonFloorMonsterTableData.Detail detail in details)
		{
			if (detail.m_enemyId != i_enemy.BaseParam.m_id)
			{
				continue;
			}
			if (detail.m_appearRate <= 0)
			{
				continue;
			}
			// For bosses only entries with an appear rate of at least 100 qualify, e.g. a detail
			// at 40 is skipped when i_isBoss is set but accepted otherwise.
			if (detail.m_appearRate < 100 && i_isBoss)
			{
				continue;
			}
			return detail;
		}
		Debug.Log("モンスター強さ補正のデータが見つかりませんでした。[enemyId]" + i_enemy.BaseParam.m_id);
		return null;
	}

	private void DecideWeakPointFrameNum(EnemyData i_enemy)
	{
		int frameNum = 0;
		int maxFrameNum = AppDefine.MONSTER_RUNE_FRAME_NUM;
		for (int k = 0; k < maxFrameNum; k++)
		{
			// A rate of exactly 100 in slot k fixes the count at k + 1 without rolling.
			if (m_floorMonsterTableData.m_runeFrameNumRate[k] == 100)
			{
				frameNum = k + 1;
				break;
			}
		}
		if (frameNum == 0)
		{
			int rateSum = 0;
			int entryCount = 0;
			int[] thresholds = new int[maxFrameNum];
			int[] frameNums = new int[maxFrameNum];
			for (int i = 0; i < maxFrameNum; i++)
			{
				if (m_floorMonsterTableData.m_runeFrameNumRate[i] != 0)
				{
					rateSum += m_floorMonsterTableData.m_runeFrameNumRate[i];
					// Builds cumulative thresholds over non-zero rates, e.g. rates 20, 0, 50 give
					// thresholds 20 and 70 for counts 1 and 3. A roll in 0–69 then picks 1 below
					// 20 and 3 otherwise. Unused thresholds stay 0 and never exceed a roll.
					thresholds[entryCount] = rateSum;
					frameNums[entryCount] = i + 1;
					entryCount++;
				}
			}
			int roll = Random.Range(0, rateSum);
			for (int j = 0; j < maxFrameNum; j++)
			{
				if (thresholds[j] > roll)
				{
					frameNum = frameNums[j];
					break;
				}
			}
			// When every rate is 0, rateSum is 0, no threshold exceeds the roll and the count
			// falls back to 1.
			if (frameNum == 0)
			{
				Debug.Log("敵デッキ枠数がおかしい");
				frameNum = 1;
			}
		}
		i_enemy.WeakPointFrameNum = frameNum;
		Debug.Log("id:" + i_enemy.BaseParam.m_id + "[" + i_enemy.BaseParam.m_name + "]" + "\nWeakPointFrameNum:" + i_enemy.WeakPointFrameNum);
	}

	private void DecideStrengthRevise(EnemyData i_enemy)
	{
		// Level is the strength id divided by 10 and rounded up, at least 1, e.g. 25 gives "Lv.3"
		// and 0 gives "Lv.1".
		float level = Mathf.Ceil((float)m_floorMonsterTableData.m_strengthId / 10f);
		if (level < 1f)
		{
			level = 1f;
		}
		i_enemy.BaseParam.m_name = $"Lv.{level} {i_enemy.BaseParam.m_name}";
		// Attack, defence and HP come from the floor entry rather than the monster row; attack and
		// defence are floored at 0.
		i_enemy.BaseParam.m_atk = m_floorMonsterTableData.m_overwriteAttack;
		if (i_enemy.BaseParam.m_atk < 0)
		{
			i_enemy.BaseParam.m_atk = 0;
		}
		i_enemy.BaseParam.m_def = m_floorMonsterTableData.m_overwriteDefence;
		if (i_enemy.BaseParam.m_def < 0)
		{
			i_enemy.BaseParam.m_def = 0;
		}
		i_enemy.BaseParam.m_hpMax = m_floorMonsterTableData.m_overwriteHp;
		float baseHp = i_enemy.BaseParam.m_hpMax;
		// HP is scaled by frame count and truncated, with a minimum of 1, e.g. 200 HP with 2
		// frames gives 60.
		i_enemy.BaseParam.m_hpMax = (int)(baseHp * m_weakPointReviseTable[i_enemy.WeakPointFrameNum - 1]);
		if (i_enemy.BaseParam.m_hpMax <= 0)
		{
			i_enemy.BaseParam.m_hpMax = 1;
		}
	}

	private void DecideDropItem(EnemyData i_enemy)
	{
		if (m_rateDataList == null)
		{
			m_rateDataList = new List<RateData>();
		}
		m_rateDataList.Clear();
		MonsterDropItemTableData.Param dropItemTableParam = i_enemy.DropItemTableParam;
		int patternNum = AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM;
		int rateSum = 0;
		int rate = 0;
		int rateScale = 100;
		DungeonDataInfo dungeonDataInfo = SingletonMono<GameManager>.instance.DungeonDataInfo;
		// Only pattern 1 is boosted, and only when the dungeon's rare drop flag equals 1.
		float rareMultiplier = ((dungeonDataInfo.RareDropRateUp == 1) ? 1.5f : 1f);
		for (int i = 0; i < patternNum; i++)
		{
			rate = m_floorMonsterTableData.m_itemDropRate[i];
			if (rate != 0)
			{
				if (i == 1)
				{
					rate = (int)Mathf.Floor((float)rate * rareMultiplier);
				}
				// Rates are scaled by 100 and summed into cumulative thresholds, e.g. 60 and 10
				// boosted to 15 give 6000 and 7500, with pattern 0 on rolls below 6000.
				rateSum += rate * rateScale;
				m_rateDataList.Add(new RateData(i, rateSum));
			}
		}
		// With every rate at 0 nothing is rolled and the drop item keeps its current values.
		if (m_rateDataList.Count != 0)
		{
			int roll = Random.Range(0, rateSum);
			EnemyData.DropItemInfo dropItem = i_enemy.DropItem;
			foreach (RateData rateData in m_rateDataList)
			{
				if (rateData.m_selectCount <= 0 && roll < rateData.m_rateSum)
				{
					MonsterDropItemTableData.Detail detail = dropItemTableParam.m_detail[rateData.m_index];
					dropItem.Id = detail.m_itemId;
					// The upper bound is exclusive for integers, so the count is 1 to m_num
					// inclusive.
					dropItem.HaveNum = Random.Range(1, detail.m_num + 1);
					rateData.m_selectCount++;
					break;
				}
			}
		}
	}

	public void SetMonsterData(MonsterData i_data)
	{
		// Replaces the monster table used by every lookup and by CreateEnemyData.
		m_data = i_data;
	}

	public void SetMonsterActionData(MonsterActionData i_data)
	{
		m_action_data = i_data;
	}

	public void SetMonsterActionTableData(MonsterActionTableData i_data)
	{
		m_action_tbl_data = i_data;
	}

	public void SetMonsterWeakPointTableData(MonsterWeakPointTableData i_data)
	{
		m_weak_point_tbl_data = i_data;
	}

	public void SetMonsterDropItemTableData(MonsterDropItemTableData i_data)
	{
		m_drop_item_tbl_data = i_data;
	}

	public void SetMonsterDisplayData(MonsterDisplayData i_data)
	{
		m_monster_display_tbl_data = i_data;
	}

	public void SetMonsterStrengthCriteriaData(MonsterStrengthCriteriaData i_data)
	{
		m_strength_criteria_data = i_data;
	}
}
