using UnityEngine;
using ga;

/// <summary>
/// ダンジョン用の汎用的なメソッドを集めたクラス.
/// 説明
/// ダンジョンでなければ呼び出さないこと.
/// </summary>
public class DungeonUtil
{
	/// <summary>
	/// アンビエントライトの色を変更
	/// </summary>
	/// <param name="i_id"> ダンジョン内で設定されているフロアのID.</param>
	public static void ChangeAmbientLightColor( int i_id )
	{
		if( i_id <= 0 ) return;

		// Floor IDs start at 1, so ID n uses table entry n-1. IDs of 0 or below are ignored.
		RenderSettings.ambientLight	= DungeonDefine.AMBIENT_LIGHT_COLOR_TABLE[i_id-1];
	}

	/// <summary>
	/// プレイヤーライトの色を変更
	/// </summary>
	/// <param name="i_id">I_id.</param>
	public static void ChangePointLightColor( int i_id )
	{
		if( i_id <= 0 ) return;

		// プレイヤーのライトは親についてないので、find.
		var playerRoot = GameObject.Find("Player/Point light");
		if( playerRoot == null ) return;

		var light = playerRoot.GetComponent<Light>();
		light.color = DungeonDefine.POINT_LIGHT_COLOR_TABLE[i_id-1];
	}

	/// <summary>
	/// ダンジョンの床テクスチャを変更
	/// </summary>
	/// <param name="i_id"> ダンジョン内で設定されているフロアのID.</param>
	public static void ChagneDungeonModelTexture( int i_id )
	{
		if( i_id <= 0 ) return;

		var dungeonRoot = GameObject.Find("Parts/MdlDungeon");
		if( dungeonRoot == null ) return;

		// 指定のテクスチャはゲーム起動中にmaterialが２回以上使用されている
		// 前提で作成しているのでマテリアルを使用する際は注意する事!!
		string changeTextureName = DungeonDefine.DUNGEON_MATERIAL_TEXTURE_NAME_TABLE[i_id-1];
		if( dungeonRoot.renderer.material.mainTexture.name == changeTextureName ) return;

		Debug.Log( "mainTextureName:" + dungeonRoot.renderer.material.mainTexture.name + " changeTextureName:" + changeTextureName);

		var texture = SingletonMono<ResourceManager>.instance.LoadDungeonTexture( changeTextureName ) as Texture2D;

		dungeonRoot.renderer.material.mainTexture = texture;
		// Child renderers are given the same texture so that every part of the model matches.
		foreach (Transform child in dungeonRoot.transform)
		{
			child.gameObject.renderer.material.mainTexture = texture;
		}
	}

	/// <summary>
	/// マップIdが床かどうか
	/// </summary>
	/// <returns>
	/// マップIdが床ならtrueを出力.
	/// </returns>
	/// <param name='i_id'>
	/// マップId.
	/// </param>
	public static bool IsFloor( DungeonDefine.eMap2dId	i_id )
	{
		// These range checks depend on the FLOOR and PASSAGE members being contiguous in
		// eMap2dId.
		return	i_id >= DungeonDefine.eMap2dId.FLOOR_RANGE_BEGIN			&&
				i_id <= DungeonDefine.eMap2dId.FLOOR_RANGE_END;
	}

	/// <summary>
	/// マップIdが中継地点かどうか
	/// </summary>
	/// <returns>
	/// マップIdが中継地点ならtrueを出力.
	/// </returns>
	/// <param name='i_id'>
	/// マップId.
	/// </param>
	public static bool IsPassage( DungeonDefine.eMap2dId i_id )
	{
		return	i_id >= DungeonDefine.eMap2dId.PASSAGE_RANGE_BEGIN	&&
				i_id <= DungeonDefine.eMap2dId.PASSAGE_RANGE_END;
	}

	/// <summary>
	/// フラグのチェック
	/// </summary>
	/// <returns>
	/// フラグがあれば対応する数を返す。なければ0.
	/// </returns>
	/// <param name='i_flag1'>
	/// フラグ1.
	/// </param>
	/// <param name='i_flag2'>
	/// フラグ2.
	/// </param>
	public static int CheckFlag( int i_flag1, int i_flag2 )
	{
		// Returns the masked bits, not a bool, so callers compare the result with 0.
		return i_flag1 & i_flag2;
	}

	/// <summary>
	/// フラグをオフ
	/// </summary>
	/// <returns>
	/// falgのオフにした数値を返す.
	/// </returns>
	/// <param name='i_flag1'>
	/// フラグ1.
	/// </param>
	/// <param name='i_flag2'>
	/// フラグ2.
	/// </param>
	public static int OffFlag( int i_flag1, int i_flag2 )
	{
		return i_flag1 & ~i_flag2;
	}

	/// <summary>
	/// フラグをオン
	/// </summary>
	/// <returns>
	/// falgのオンにした数値を返す.
	/// </returns>
	/// <param name='i_flag1'>
	/// フラグ1.
	/// </param>
	/// <param name='i_flag2'>
	/// フラグ2.
	/// </param>
	public static int OnFlag( int i_flag1, int i_flag2 )
	{
		return i_flag1 | i_flag2;
	}

	/// <summary>
	/// 状態異常管理クラスを取得
	/// </summary>
	/// <returns>
	/// 状態異常管理クラス.
	/// </returns>
	public static AbnormalManager GetAbnormalManager()
	{
		// Assumes an object named DungeonMain exists in the scene; Find returns null outside the
		// dungeon.
		Transform		rootTr     = GameObject.Find( "DungeonMain" ).transform;
		AbnormalManager abnormalMgr = rootTr.GetComponent< AbnormalManager >();
		return abnormalMgr;
	}
	
	/// <summary>
	/// セーブデータを使用するか
	/// </summary>
	/// <returns>
	/// 初期スタートで無いかつダンジョン内で落ちた場合に使用する。使用していれば[true].使用してなければ[false].
	/// </returns>
	public static bool IsUsedSaveData()
	{
		// Save data is used only when resuming inside the dungeon scene and not on first startup.
		return 	!SingletonMono<GameManager>.instance.IsInitialStartupGame &&
				SingletonMono<GameManager>.instance.LastSceneName == SceneManager.SCENE_DUNGEON;
	}

	/// <summary>
	/// 戦闘シーン用ルーンスプライトフレーム名
	/// </summary>
	/// <returns>
	/// 戦闘シーン用ルーンスプライトフレーム名.
	/// </returns>
	/// <param name='i_runeNo'>
	/// ルーン番号.
	/// </param>
	public static string GetBattleRuneSpriteName( int i_runeNo )
	{
		// Rune numbers start at 1 but sprite names start at 00. For example, rune 1 gives
		// battle_rune_00.
		return string.Format( "battle_rune_{0:D2}", i_runeNo-1 );
	}


	/// <summary>
	/// フロアのターン数が上限に達したかどうか
	/// </summary>
	public static bool IsOverFloorTurn(){
		int max = SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnMax;
		// A maximum of 0 means there is no turn limit, and it also avoids dividing by zero in
		// IsAlertFloorTurn.
		if( max == 0 ){ return false; }

		return SingletonMono<GameManager>.instance.DungeonDataInfo.FloorTurnNum >= max;
	}

	/// <summary>
	/// ピンチかどうか
	/// </summary>
	public static bool IsAlertFloorTurn(){
		var data = SingletonMono<GameManager>.instance.DungeonDataInfo;
		if( data.FloorTurnMax == 0 ){ return false; }

		// The remaining fraction of turns. For example, with a maximum of 100 and 80 turns used,
		// the rate is 0.2.
		var rate = ((float)(data.FloorTurnMax - data.FloorTurnNum) / (float)data.FloorTurnMax );

		return AppDefine.PLAYER_TIME_ALERT_RATE >= rate;
	}

	// 現在チュートリアルダンジョンかどうか.
	public static bool IsTutorialDungeon(){
		var dInfo	= SingletonMono<GameManager>.instance.DungeonDataInfo;
		return (dInfo.DungeonId == AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID);
	}

	// 最初のチュートリアルダンジョンがまだクリアされていないかどうか.
	public static bool IsFirstTutorialDungeon(){
		// チュートリアルダンジョンでなければ無条件でfalse.
		if( !IsTutorialDungeon() ){
			return false;
		}

		// Clear data is indexed by dungeon ID minus 1.
		int index = AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID-1;
		if( SingletonMono<GameManager>.instance.DungeonClearData[index].ClearCount == 0 ){
			return true;
		}
		return false;
	}
}
