using UnityEngine;

/// <summary>
/// ダンジョン関係のセーブのための呼び出し
/// </summary>
[System.Serializable]
public class SaveDungeonData
{
	// id
	public int m_id;

	// 何階層目か
	public int m_floorNum;

	// ターン数
	public int	m_turnNum;

	/// <summary>
	/// A turn count kept apart from the overall m_turnNum.
	/// </summary>
	public int	m_floorTurnNum;

	// ﾌｨｰﾊﾞｰ数
	public int	m_feverNum;

	// 戦闘回数
	public int	m_battleNum;

	// ﾚｱｱｲﾃﾑﾄﾞﾛｯﾌﾟ上昇
	public int	m_rareDropRateUp;

	// hp
	public int	m_hp;
	/// <summary>
	/// Saved with m_hp so the maximum can be restored exactly.
	/// </summary>
	public int	m_maxHp;

	// 座標位置
	public int 	m_posX;
	public int	m_posY;

	// 方向
	public int	m_direction;

	// ユーザーの強化攻撃力
	public int[] m_attackPower;

	// 守備力
	public int	m_defence;

	// ﾀﾞﾝｼﾞｮﾝ内で増えたｹﾞｰﾑﾏﾈｰ
	public int	m_dungeonGameMoney;

	// 持っているアイテム
	public SaveItemHaveData[]	m_itemHaveData;

	// 状態異常
	public SaveDungeonAbnormalData	m_abnormalData;
	
	// 宝箱
	public int	m_treasureBoxDataNum;
	/// <summary>
	/// Stored next to a count, so the count and the array length must be kept consistent.
	/// </summary>
	public SaveDungeonTreasureBoxData[] m_treasureBoxData;


	// 敵データ
	public int	m_enemyDataNum;
	/// <summary>
	/// Count and array are stored together, the same as the treasure boxes.
	/// </summary>
	public SaveDungeonEnemyData[] m_enemyData;
	
	// マップデータ
	public int	m_mapXNum;
	public int	m_mapYNum;
	/// <summary>
	/// Expected to hold m_mapXNum times m_mapYNum tiles.
	/// </summary>
	public SaveDungeonMapData[]	m_mapData;

	// 部屋データ
	public int	m_roomDataNum;
	/// <summary>
	/// Count and array are stored together.
	/// </summary>
	public SaveDungeonRoomData[]	m_roomData;

	// 階段
	public SaveDungeonStairData	m_stairData;

	// バトル関係
	public SaveDungeonBattleData	m_battleData;

	// リザルト関係
	public SaveDungeonResultData	m_resultData;
	
}
