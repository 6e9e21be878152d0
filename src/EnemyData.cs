/*
 * Runtime state for one enemy: its monster master row, action rows, drop and weak-point table
 * rows, hit points, flags, map objects and movement AI. It only stores values. Nothing here links
 * HP to IsDead or validates any field, so callers must keep them consistent.
 */
using System;
using UnityEngine;

public class EnemyData
{
	public class ActionData
	{
		MonsterActionTableData.Param m_actionTblParam;
		/// <summary>
		/// Sized to AppDefine.MONSTER_ACTION_NUM, with null slots until filled; the setter can
		/// replace it with an array of any length.
		/// </summary>
		MonsterActionData.Param[]    m_actionParamArray = new MonsterActionData.Param[AppDefine.MONSTER_ACTION_NUM];
		
		public MonsterActionData.Param[] MonsterActionData
		{
			get{ return this.m_actionParamArray;  }
			set{ this.m_actionParamArray = value; }
		}
		
		public MonsterActionTableData.Param MonsterActionTableParam
		{
			get{ return this.m_actionTblParam;  }
			set{ this.m_actionTblParam = value; }
		}
	}
		
	public class DropItemInfo
	{
		int m_id;
		int m_haveNum;
		
		public int Id
		{
			get{ return this.m_id;  }
			set{ this.m_id = value; }
		}
		public int HaveNum
		{
			get{ return this.m_haveNum;  }
			set{ this.m_haveNum = value; }
		}
	}
	
	MonsterData.Param m_baseParam;
	/// <summary>
	/// Created once per enemy and exposed without a setter, so Action always returns this same
	/// instance.
	/// </summary>
	ActionData        m_actionData = new ActionData();
	
	MonsterDropItemTableData.Param m_dropItemTableParam;
	MonsterWeakPointTableData.Param m_weakPointTableParam;
	
	/// <summary>
	/// Drop info and position start as fresh objects for each enemy, but their setters can swap
	/// them.
	/// </summary>
	DropItemInfo      m_itemInfo    = new DropItemInfo();
	PositionData      m_positionData = new PositionData();

	/// <summary>
	/// Stored as given with no clamping, so negative values pass through and do not set IsDead.
	/// </summary>
	int               m_hp;
 	
	int       m_weakPointFrameNum;
	bool      m_isBoss;
	bool      m_isDead;
	GameObject m_map3dObj;
	GameObject m_map2dObj;
	MoveAIBase m_moveAI;

	public MonsterData.Param BaseParam
	{
		get{ return this.m_baseParam;  }
		set{ this.m_baseParam = value; }
	}
	public ActionData Action
	{
		get{ return this.m_actionData; }
	}
	public MonsterDropItemTableData.Param DropItemTableParam
	{
		get{ return this.m_dropItemTableParam;  }
		set{ this.m_dropItemTableParam = value; }
	}
	public MonsterWeakPointTableData.Param WeakPointTableParam
	{
		get{ return this.m_weakPointTableParam;  }
		set{ this.m_weakPointTableParam = value; }
	}
	public int HP
	{
		get{ return this.m_hp;  }
		set{ this.m_hp = value; }
	}
	public int WeakPointFrameNum
	{
		get{ return this.m_weakPointFrameNum;  }
		set{ this.m_weakPointFrameNum = value; }
	}
	public bool IsBoss
	{
		get{ return this.m_isBoss;  }
		set{ this.m_isBoss = value; }
	}
	public bool IsDead
	{
		get{ return this.m_isDead;  }
		set{ this.m_isDead = value; }
	}
	public DropItemInfo DropItem
	{
		get{ return this.m_itemInfo;  }
		set{ this.m_itemInfo = value; }
	}
	public PositionData Position
	{
		get{ return this.m_positionData;  }
		set{ this.m_positionData = value; }
	}
    public GameObject Map3dObj
	{
		get{ return this.m_map3dObj;  }
		set{ this.m_map3dObj = value; }
	}
	
	public GameObject Map2dObj
	{
		get{ return this.m_map2dObj;  }
		set{ this.m_map2dObj = value; }
	}
	
	public MoveAIBase MoveAI
	{
		get{ return this.m_moveAI;  }
		set{ this.m_moveAI = value; }
	}
}
