using UnityEngine;

/// <summary>
/// Constants shared across the app.
/// </summary>
public static class AppDefine
{
	// アプリ
	public const string	APP_VERSION				= "1.0.0";
	// Camera2d keeps the UI at this portrait 2:3 base size.
	public const float	BASE_SCREEN_WIDTH		= 640f;
	public const float	BASE_SCREEN_HEIGHT		= 960f;
	public const int	INVALID_VALUE			= -1;
	public static readonly Vector3 POSITION_DISPLAY_OUT = new Vector3( 10000f, 10000f, 10000f );
	public const int	ONE_WEEK_TO_DAY			= 7;
	public const float	CONNECT_WAIT_TIME_MIN	= 1.0f;		// seconds a connecting window stays at least
	public const int	PANEL_DEPTH_DIALOG_WINDOW	= 900;	// DialogWindowManager.OpenEx's default depth

	// Passed as string to AppUtil.GetBaseUrl.
	public const string	PORT_NO_ASSET_BUNDLE	= "8080";
	public const string	PORT_NO_SERIAL_CODE		= "8081";

	// セーブデータのバージョン (compared char by char, at most 16 chars)
	public const string	SAVEDATA_SYSTEM_VERSION			= "1.0.0";
	public const string	SAVEDATA_GAME_COMMON_VERSION	= "1.0.0";
	public const string	SAVEDATA_GAME_HOME_VERSION		= "1.0.0";
	public const string	SAVEDATA_GAME_DUNGEON_VERSION	= "1.0.0";

	// セーブ数. Each must hold every entry the master data can give.
	public const int	SAVE_DUNGEON_NUM			= 50;
	public const int	SAVE_MONSTER_NUM			= 200;
	public const int	SAVE_SCENARIO_NUM			= 100;
	public const int	SAVE_SHOP_BUY_ITEM_NUM		= 100;
	public const int	QUEST_NUM					= 100;
	public const int	SAVE_QUEST_NUM				= QUEST_NUM;
	// Sizes both the saved enemy and treasure box arrays, so it follows DungeonDefine.FLOOR_ENEMY_NUM.
	public const int	SAVE_FLOOR_TREASURE_BOX_NUM	= 50;

	// プレイヤー
	public const string	PLAYER_DEFAULT_NAME		= "プレイヤー";
	public const int	PLAYER_NAME_LENGTH		= 8;
	public const float	PLAYER_HP_ALERT_RATE			= 0.3f;
	public const float	PLAYER_HP_ALERT_RATE_EAT_ICON	= 0.5f;
	public const float	PLAYER_TIME_ALERT_RATE			= 0.2f;
	public const int	GAME_MONEY_MAX_NUM		= 9999999;
	public const int	VIRTUAL_MONEY_MAX_NUM	= 99999;

	// 状態異常 (ids 1-based, in AbnormalManager's list order; ALL = every one)
	public const int	ABNORMAL_STATE_ID_POISON	= 1;
	public const int	ABNORMAL_STATE_ID_PARALYSIS	= 2;
	public const int	ABNORMAL_STATE_ID_DARKNESS	= 3;
	public const int	ABNORMAL_STATE_ID_SLOW		= 4;
	public const int	ABNORMAL_STATE_ID_NUM		= 4;
	public const int	ABNORMAL_STATE_ID_ALL		= 5;
	public const int	ABNORMAL_LIMIT_TURN			= 99;

	// ルーン (colours 1-based; the rune items are item ids 1 to 5 in the same order)
	public const int	RUNE_COLOR_RED		= 1;
	public const int	RUNE_COLOR_BLUE		= 2;
	public const int	RUNE_COLOR_GREEN	= 3;
	public const int	RUNE_COLOR_YELLOW	= 4;
	public const int	RUNE_COLOR_PERPLE	= 5;
	public const int	RUNE_COLOR_NUM		= 5;

	// アイテムID
	public const int	ITEM_ID_RUNE_COLOR_RED		= 1;
	public const int	ITEM_ID_RUNE_COLOR_BLUE		= 2;
	public const int	ITEM_ID_RUNE_COLOR_GREEN	= 3;
	public const int	ITEM_ID_RUNE_COLOR_YELLOW	= 4;
	public const int	ITEM_ID_RUNE_COLOR_PERPLE	= 5;
	public const int	RUNE_COLOR_PERPLE_ITEM_ID	= ITEM_ID_RUNE_COLOR_PERPLE;
	public const int	ITEM_ID_GAME_MONEY			= 6;
	public const int	ITEM_ID_VIRTUAL_MONEY		= 7;
	public const int	ITEM_ID_OPEN_EQUIP_SLOT		= 8;

	// アイテムカテゴリ (indexes UiItemUtil's icon name table)
	public const int	ITEM_CATEGORY_RUNE				= 1;
	public const int	ITEM_CATEGORY_RING				= 3;
	public const int	ITEM_CATEGORY_NECKLACE			= 4;
	public const int	ITEM_CATEGORY_TALISMAN			= 5;
	public const int	ITEM_CATEGORY_HAIR_ACCESSORY	= 6;
	public const int	ITEM_CATEGORY_BRACELET			= 7;
	public const int	ITEM_CATEGORY_WEAPON			= 9;
	public const int	ITEM_CATEGORY_MAGIC_BOOK		= 10;
	public const int	ITEM_CATEGORY_WEAR				= 11;
	public const int	ITEM_CATEGORY_HAT				= 12;
	public const int	ITEM_CATEGORY_GLASSES			= 13;
	public const int	ITEM_CATEGORY_EARRING			= 14;
	public const int	ITEM_CATEGORY_SHOES				= 15;

	// レアリティ (0 = none; text keys d_030{rarity-1})
	public const int	ITEM_RARITY_NORMAL	= 1;
	public const int	ITEM_RARITY_RARE	= 2;
	public const int	ITEM_RARITY_S_RARE	= 3;
	public const int	ITEM_RARITY_LEGEND	= 4;

	// アイテム状態 (slot n is ITEM_STATE_EQUIP_SLOT1 + n - 1)
	public const int	ITEM_STATE_NONE			= 0;
	public const int	ITEM_STATE_EQUIP_SLOT1	= 1;
	public const int	ITEM_STATE_EQUIP_SLOT2	= 2;
	public const int	ITEM_STATE_EQUIP_SLOT3	= 3;
	public const int	ITEM_STATE_EQUIP_SLOT4	= 4;
	public const int	ITEM_STATE_EQUIP_SLOT5	= 5;
	public const int	LIMIT_FRAME_EQUIP_NUM	= 5;

	// 所持数
	public const int	LIMIT_STOCK_ITEM_NUM		= 99;
	public const int	LIMIT_FRAME_ITEM_HAVE_NUM	= 200;
	public const int	EQUIPMENT_HAVE_NUM_ADD_NUM	= 10;
	public const int	EQUIPMENT_HAVE_NUM_MAX_NUM	= 100;
	public const int	EQUIPMENT_ADD_ELEMENT_NUM	= 6;
	public const int	SPECIAL_EFFECT_ID_ESCAPE	= 1;

	// 錬成
	public const int	MATERIAL_PATTERN_NUM	= 3;
	public const int	COMPOSIT_MATERIAL_NUM	= MATERIAL_PATTERN_NUM;
	public const int	COMPOSIT_SLOT_NUM		= 4;
	public const int	COMPOSIT_SLOT_FIRST_NUM	= 1;
	public const int	COMPOSIT_SLOT_STATE_LOCKED			= 0;
	public const int	COMPOSIT_SLOT_STATE_EMPTY			= 1;
	public const int	COMPOSIT_SLOT_STATE_USE				= 2;
	public const int	COMPOSIT_SLOT_STATE_FINISH_NEW		= 3;
	public const int	COMPOSIT_SLOT_STATE_FINISH			= 4;
	public const int	COMPOSIT_SLOT_STATE_FINISH_VERIFIED	= 5;

	// ダンジョン
	public const int	DUNGEON_STATE_CLOSE		= 0;
	public const int	DUNGEON_STATE_OPEN_NEW	= 1;
	public const int	DUNGEON_STATE_OPEN		= 2;
	public const int	DUNGEON_TUTORIAL_DUNGEON_ID	= 1;
	public const int	DUNGEON_SECRET_DUNGEON_ID	= SAVE_DUNGEON_NUM;	// the last dungeon slot
	public const int	DUNGEON_FLOOR_MONSTER_PATTERN_NUM		= 10;
	public const int	DUNGEON_FLOOR_TREASURE_BOX_PATTERN_NUM	= 10;
	public const int	DUNGEON_FLOOR_TRAP_PATTERN_NUM			= 10;
	// ミニマップ (player drawn on top)
	public const int	DEPTH_ON_MINIMAP_STAIRS			= 10;
	public const int	DEPTH_ON_MINIMAP_TREASURE_BOX	= 11;
	public const int	DEPTH_ON_MINIMAP_ENEMY			= 12;
	public const int	DEPTH_ON_MINIMAP_PLAYER			= 13;

	// モンスター
	public const int	MONSTER_ACTION_NUM					= 4;
	public const int	MONSTER_ACHIVEMENT_NUM				= 3;
	public const int	MONSTER_RUNE_FRAME_NUM				= 4;
	public const int	MONSTER_WEAK_POINT_NUM				= RUNE_COLOR_NUM;	// picked by a random colour index
	public const int	MONSTER_DROP_ITEM_PATTERN_NUM		= 3;
	public const int	MONSTER_STRENGTH_CRITERIA_KIND_NUM	= 3;	// HP, ATK, DEF
	public const int	MONSTER_STRENGTH_CRITERIA_LV_NUM	= 5;
	public const int	MONSTER_DEFEAT_NUM					= 9999;
	public const int	MONSTER_DROP_ITEM_NUM				= 9999;

	// クエスト
	public const int	QUEST_CATEGORY_DUNGEON	= 1;	// UiQuest's icon names: entry 0 is empty
	public const int	QUEST_CATEGORY_MONSTER	= 2;
	public const int	QUEST_CATEGORY_ITEM		= 3;
	public const int	QUEST_CATEGORY_OTHER	= 4;
	public const int	QUEST_CATEGORY_NUM		= 5;	// arrays indexed by category
	public const int	QUEST_STATE_WAIT			= 0;
	public const int	QUEST_STATE_PROGRESS_NEW	= 1;
	public const int	QUEST_STATE_PROGRESS		= 2;
	public const int	QUEST_STATE_CLEAR_NEW		= 3;
	public const int	QUEST_STATE_CLEAR			= 4;
	public const int	QUEST_STATE_END				= 5;
	public const int	QUEST_START_CONDITION_APPEAR_DUNGEON	= 1;
	public const int	QUEST_START_CONDITION_CLEAR_QUEST		= 2;
	public const int	QUEST_START_CONDITION_GET_ITEM			= 3;
	public const int	QUEST_CLEAR_CONDITION_CLEAR_DUNGEON_NUM			= 1;
	public const int	QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM1_NUM	= 2;
	public const int	QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM2_NUM	= 3;
	public const int	QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM3_NUM	= 4;
	public const int	QUEST_CLEAR_CONDITION_ITEM_HAVE_NUM				= 5;
	public const int	QUEST_CLEAR_CONDITION_KILL_MONSTER_NUM			= 6;
	public const int	QUEST_CLEAR_CONDITION_MONEY_HAVE_NUM			= 7;
	public const int	QUEST_CLEAR_CONDITION_DUNGEON_BATTLE_NUM		= 8;
	public const int	QUEST_CLEAR_CONDITION_DUNGEON_CLEAN_HIT_NUM		= 9;
	public const int	QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN		= 10;

	// ショップ
	public const int	SHOP_STATE_NONE				= 0;
	public const int	SHOP_STATE_ADD_NEW_LINEUP	= 1;
	public const int	SHOP_STATE_ADDED_LINEUP		= 2;

	// シリアルコード (errors are the server's replies; a success reply is the numeric code id)
	public const int	SERIAL_CODE_NUM		= 50;
	public const int	SERIAL_CODE_LENGTH	= 16;
	public const int	SERIAL_CODE_STATE_REWARD_RECIEVED	= 1;
	public const string	SERIAL_CODE_ERR_USED	= "ERR_USED";
	public const string	SERIAL_CODE_ERR_HASH	= "ERR_HASH";
	public const string	SERIAL_CODE_ERR_PARAM	= "ERR_PARAM";
	public const string	SERIAL_CODE_ERR_MISTAKE	= "ERR_MISTAKE";
	public const string	SERIAL_CODE_ERR_OTHER	= "ERR_OTHER";

	// 年齢認証 (index = age button; limits are yen per month)
	public const int	AGE_CERTIFICATION_RANGE_NONE	= 0;
	public const int	AGE_CERTIFICATION_RANGE_00_15	= 1;
	public const int	AGE_CERTIFICATION_RANGE_16_19	= 2;
	public const int	AGE_CERTIFICATION_RANGE_OVER_20	= 3;
	public const int	AGE_CERTIFICATION_MONEY_RANGE_00_15	= 5000;
	public const int	AGE_CERTIFICATION_MONEY_RANGE_16_19	= 10000;

	// サウンド (SE channels 0-7 belong to callers)
	public const int	SOUND_BUTTON_SE_CH		= 0;
	public const int	SOUND_DIALOG_SE_CH		= 1;
	public const int	SOUND_JINGLE_CH			= 2;
	public const string	SOUND_SE_CODE_CLICK		= DialogWindowManager.DefaultClickSeCode;
	public const string	SOUND_SE_CODE_CANCEL	= DialogWindowManager.DefaultCencelSeCode;

	// Tapjoy event categories
	public const string	CUSTOM_EVENT_CATEGORY_TUTORIAL		= "Tutorial";
	public const string	CUSTOM_EVENT_CATEGORY_DUNGEON_CLEAR	= "DungeonClear";
}
