/// <summary>
/// Defines the home screen ids, which double as indices into per-screen arrays, the starting
/// screen, and make-item failure flags.
/// </summary>
public class HomeDefine
{
	public enum eState
	{
		HOME			= 0,	// 0
		DUNGEON_SELECT  = 1,	// 1
		WORK_SHOP		= 2,	// 2
		SHOP			= 3,	// 3
		SYSTEM			= 4,	// 4
		EQUIP			= 5,	// 5
		NUM				= 6,
	};
	
	public static readonly eState START_STATE = eState.DUNGEON_SELECT;
	public static readonly int HOME_BUTTON_NUM = (int)eState.NUM;

	public static readonly int INVALID_BUTTON_ID = -1; 

	/// <summary>
	/// EnableMakeItem ORs these flags; 3 means both material and money are short.
	/// </summary>
	public static readonly int MAKE_CONDITION_BIT_OK = 0;
	public static readonly int MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL = 1 << 0;	// 素材不足
	public static readonly int MAKE_CONDITION_BIT_NOT_ENOUGH_MONEY = 1 << 1;	// 資金不足
	
	

}
