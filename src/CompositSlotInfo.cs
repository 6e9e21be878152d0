/// <summary>
/// Holds one slot's state, target item id and start time in a Param record, exposed through
/// properties that read and write its fields.
/// </summary>
public class CompositSlotInfo
{
	public class Param
	{
		public int		m_slotState;			// スロットステータス
		public int		m_makeItemId;			// 制作対象アイテムのマスタ内ID
		public long		m_makeStartTime;		// 制作開始した時間
	}
	
	/// <summary>
	/// Created with the object and never replaced here, so every property reads and writes the same
	/// record.
	/// </summary>
	private Param	m_SlotParam = new Param();

	//--------------------------------
	public int SlotState
	{
		get { return m_SlotParam.m_slotState; }
		set { m_SlotParam.m_slotState = value; }
	}
	
	public int MakeItemId
	{
		get { return m_SlotParam.m_makeItemId; }
		set { m_SlotParam.m_makeItemId = value; }
	}
	
	public long MakeStartTime
	{
		get { return m_SlotParam.m_makeStartTime; }
		set { m_SlotParam.m_makeStartTime = value; }
	}

}
