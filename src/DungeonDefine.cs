using UnityEngine;

/// <summary>
/// Shared constants for map tiles, lighting, AI and battle.
/// </summary>
public class DungeonDefine {


//-------------------------------------------
//マップ2Dパーツの定義enum
	public enum eMap2dId
	{
		NONE = 0,						//無し

		FLOOR_W_NONE	= 1,			//床（周囲壁無し）
		FLOOR_W_T		= 2,			//床（上壁）
		FLOOR_W_B		= 3,			//床（下壁）
		FLOOR_W_L		= 4,			//床（左壁）
		FLOOR_W_R		= 5,			//床（右壁）
		FLOOR_W_TL		= 6,			//床（左上壁）
		FLOOR_W_TR		= 7,			//床（右上壁）
		FLOOR_W_BL		= 8,			//床（左下壁）
		FLOOR_W_BR		= 9,			//床（右下壁）
		FLOOR_D_T		= 10,			//床（上扉）
		FLOOR_D_B		= 11,			//床（下扉）
		FLOOR_D_L		= 12,			//床（左扉）
		FLOOR_D_R		= 13,			//床（右扉）
		/// <summary>
		/// The RANGE and marker members share values with real tiles, so a lookup from value to
		/// name may return either name.
		/// </summary>
		FLOOR_RANGE_BEGIN	= 1,
		FLOOR_RANGE_END		= 13,
		PASSAGE_W_NONE	= 14,			//通路（周囲壁無し）
		PASSAGE_W_T		= 15,			//通路（上壁）
		PASSAGE_W_B		= 16,			//通路（下壁）
		PASSAGE_W_L		= 17,			//通路（左壁）
		PASSAGE_W_R		= 18,			//通路（右壁）
		PASSAGE_W_TL	= 19,			//通路（左上壁）
		PASSAGE_W_TR	= 20,			//通路（右上壁）
		PASSAGE_W_BL	= 21,			//通路（左下壁）
		PASSAGE_W_BR	= 22,			//通路（右下壁）
		PASSAGE_W_LR	= 23,			//通路（左右壁）
		PASSAGE_W_TB	= 24,			//通路（上下壁）
		/// <summary>
		/// Floor tiles are 1 to 13 and passage tiles are 14 to 24, both inclusive.
		/// </summary>
		PASSAGE_RANGE_BEGIN	= 14,
		PASSAGE_RANGE_END	= 24,
		/// <summary>
		/// The fixed tiles are 0 to 24, which makes 25 ids. VARIABLE_2D_START equals the last
		/// passage id, not the first player id.
		/// </summary>
		FIX_2D_NUM		= 25,
		VARIABLE_2D_START	= 24,
		PLAYER_N		= 25,			//主人公（上）
		PLAYER_TOP	= 25,
		PLAYER_E		= 26,			//主人公（右）
		PLAYER_S		= 27,			//主人公（下）
		PLAYER_W		= 28,			//主人公（左）
		ENEMY_2			= 29,			//敵小
		ENEMY_3			= 30,			//敵中
		ENEMY_4			= 31,			//敵大
		ENEMY_BOSS		= 32,			//ボス
		STAIRS			= 33,			//出口の階段
		STAIRS_END		= 34,			//出口の階段（ダンジョン最終ポイント
		TREASURE_BOX	= 35,			//宝箱
		
	}
	/// <summary>
	/// Indexed by eMap2dId value, so entries must stay in enum order. Entry 0 is empty for NONE,
	/// and the last index is 35 for TREASURE_BOX.
	/// </summary>
	public static readonly string[] SPRITE_NAME_2D_MAP = new string[]
	{
		string.Empty,						//無し
		"map_tips_f_wall_none",				//床（周囲壁無し）
		"map_tips_f_wall_t",				//床（上壁）
		"map_tips_f_wall_b",				//床（下壁）
		"map_tips_f_wall_l",				//床（左壁）
		"map_tips_f_wall_r",				//床（右壁）
		"map_tips_f_wall_tl",				//床（左上壁）
		"map_tips_f_wall_tr",				//床（右上壁）
		"map_tips_f_wall_bl",				//床（左下壁）
		"map_tips_f_wall_br",				//床（右下壁）
		"map_tips_f_door_t",				//床（上扉）
		"map_tips_f_door_b",				//床（下扉）
		"map_tips_f_door_l",				//床（左扉）
		"map_tips_f_door_r",				//床（右扉）
		"map_tips_p_wall_none",				//通路（周囲壁なし）
		"map_tips_p_wall_t",				//通路（上壁）
		"map_tips_p_wall_b",				//通路（下壁）
		"map_tips_p_wall_l",				//通路（左壁）
		"map_tips_p_wall_r",				//通路（右壁）
		"map_tips_p_wall_tl",				//通路（左上壁）
		"map_tips_p_wall_tr",				//通路（右上壁）
		"map_tips_p_wall_bl",				//通路（左下壁）
		"map_tips_p_wall_br",				//通路（右下壁）
		"map_tips_p_wall_lr",				//通路（左右壁）
		"map_tips_p_wall_tb",				//通路（上下壁）
		"map_tips_player_north",			//主人公（上
		"map_tips_player_east",				//主人公（右
		"map_tips_player_south",			//主人公（下
		"map_tips_player_west",				//主人公（左
		"map_tips_enemy2",					//敵小
		"map_tips_enemy3",					//敵中
		"map_tips_enemy4",					//敵大
		"map_tips_enemyB",					//ボス
		"map_tips_stairs",					//出口の階段
		"map_tips_stairs_end",				//出口の階段（ダンジョン最終ポイント
		"map_tips_treasure",				//宝箱
		
	};
	
//-------------------------------------------

//マップ3Dパーツの定義enum
	public enum eMap3dId
	{
		NONE= 0,		//無し
		FLOOR	= 1,					//床
		WALL	= 2,					//壁
		PASSAGE	= 3,					//通路
		DOOR	= 4,					//扉
		MAX	= 5,						//MAX
	};

	//フロアのマテリアルテクスチャ名
	public static readonly string[] DUNGEON_MATERIAL_TEXTURE_NAME_TABLE = new string[]
	{
		"MdlDungeon01",		//洞窟
		"MdlDungeon02",		//遺跡
		"MdlDungeon03",		//竜宮
		"MdlDungeon04",		//居城
		"MdlDungeon05",		//魔城
	};

	//点光源カラーテーブル
	public static readonly Color[] POINT_LIGHT_COLOR_TABLE = new Color[]
	{
				new Color( (float)255/255, (float)120/255, (float)70/255, 1),		//洞窟
				new Color( (float)255/255, (float)120/255, (float)70/255, 1),		//遺跡
				new Color( (float)255/255, (float)120/255, (float)70/255, 1),		//竜宮
				new Color( (float)255/255, (float)120/255, (float)70/255, 1),		//居城
				new Color( (float)255/255, (float)120/255, (float)70/255, 1),		//魔城
	};
	//アンビエントライト色テーブル
	public static readonly Color[] AMBIENT_LIGHT_COLOR_TABLE = new Color[]
	{
				new Color( (float)72/255, 	(float)72/255, 	(float)72/255, 1),		//洞窟
				new Color( (float)150/255, 	(float)150/255, 	(float)0, 	1),	//遺跡
				new Color( (float)90/255, 	(float)90/255, 	(float)220/255, 1),	//竜宮
				new Color( (float)30/255, 	(float)140/255, 	(float)0, 	1),	//居城
				new Color( (float)180/255, 	(float)70/255, 	(float)70/255, 1),	//魔城
	};
	
	
	//方向
	public enum eDirectionFlick
	{
		NONE				                = 0,	//指定なし
		UP					                = 1	,		//上	
		DOWN                                = 2	,		//下
		LEFT							    = 3	,		//左	
		RIGHT			                    = 4	,		//右	
		/// <summary>
		/// Values 1 to 4 are the real directions; DIRECTION_MAX is one past the last one.
		/// </summary>
		DIRECTION_MAX                       = 5	,		//最大方向
	}
//-----------------------------------------

	//一筆書き２で配置する敵の数
	public static readonly int FLOOR_ENEMY_NUM = 50;
	//一筆書き２で配置する宝箱の数
	public static readonly int FLOOR_TREASURE_BOX_NUM = 20;
	
	//ハウス処理後のモンスター数の上限．これ以上モンスター増えていかなくするお
	public static readonly int LIMIT_MONSTER_HOUSE_NUM = 1;

	//HP係数
	public static readonly float DAMAGE_RATE_RUNE_FROM_HP = 0.5f;	//HP→欠片変換ダメージ係数

	//AI_TYPE
	public static readonly int	AI_TYPE_STAND_BY	= 1;	//定位置待機型
	public static readonly int	AI_TYPE_RANDOM		= 2;	//完全ランダム（動かない選択肢も含む）
	public static readonly int	AI_TYPE_CHASE		= 3;	//プレイヤーを追いかける追跡型
	public static readonly int	AI_TYPE_AROUND_LEFT	= 4;	//壁伝いで左回り
	public static readonly int	AI_TYPE_AROUND_RIGHT= 5;	//壁伝いで右回り

	//マップサイズ
	public static readonly int	DUNGEON_MAP_WIDTH	= 34;
	/// <summary>
	/// Create copies these two sizes into the generation data as the map width and height.
	/// </summary>
	public static readonly int	DUNGEON_MAP_HIGHT	= 30;


	#region バトル用
	//バトルターン数の待機時間
	public static readonly float	BATTLE_TURN_INTERVAL_TIME		= 0.2f;
	//バトル異常状態表示時間
	public static readonly float	BATTLE_ABNORMAL_DISPLAY_TIME	= 1.0f;
	//バトルターン数の上限数
	public static readonly int BATTLE_TURN_LIMIT	= 50;	

	public static readonly int BATTLE_SUPPLY_ELEMENT_NUM	= 10;	

	//状態演出のアニメ時間
	public static readonly float STATE_EFFECT_NORMAL_TIME	= 1.0f;			//通常の演出
	public static readonly float STATE_EFFECT_ATTACK_TIME	= 0.666667f;
	#endregion


	//敵のアクション番号
	public static readonly int ENEMY_ACTION_ID_PREEMPTIVE_ATTACK	= 10000;	//先制攻撃時のモンスター演出アクション番号
	public static readonly int ENEMY_ACTION_ID_WEAKPOINT_RESET	= 10001;		//弱点再決め直しアクションのためだけにモンスターの個体を見る

	//気分上昇フラグのタイプ
	public static readonly int MOOD_TYPE_POSITIVE = 1;	//ポジティブ
	public static readonly int MOOD_TYPE_NEGATIVE = 2;	//ネガティブ

	//------------シナリオイベント実行条件TYPE
	//ダンジョン中のフロア移動で発動
	public static readonly int SCENARIO_CONDITION_DUNGEON_FLOOR_IN = 1 ;		//用意されたダンジョンに出現するフロアに入った場合（一筆書きならダンジョン中何回も呼ばれる。一筆書きじゃなければ一階にしか出現しないので毎回起動しない
	public static readonly int SCENARIO_CONDITION_DUNGEON_FLOOR_OUT = 2 ;		//用意されたダンジョンに出現するフロアを出た場合。

	#region 攻撃のカットインランクに関する数値
	/// <summary>
	/// A damage ratio above 0.05 gives a MIDDLE cut-in and above 0.20 gives a BIG one. A value
	/// exactly on a border stays in the lower rank.
	/// </summary>
	public static readonly float DAMAGE_BORDER_MIDDLE	= 0.05f;	//この数値より大きいならMIDDLE
	public static readonly float DAMAGE_BORDER_BIG		= 0.20f;	//この数値より大きいならBIG
	#endregion
}
