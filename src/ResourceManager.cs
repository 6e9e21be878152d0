/*
 * Singleton that builds a Resources path from a fixed folder prefix plus the given name and loads
 * that asset. It returns a new instance of the asset rather than the loaded asset itself. It also
 * forwards destruction and unused-asset unloading to Unity.
 */
using UnityEngine;

public class ResourceManager : ga.SingletonMono<ResourceManager>
{
	// =====================================================================
	// static

	public static readonly string ROOT_PATH_PREFABS	= "Prefabs/";

	// モンスター
	public static readonly string ROOT_PATH_MONSTER_PREFABS	= ROOT_PATH_PREFABS + "Monster/";

	public static readonly string ROOT_PATH_DUNGEON_PREFABS	= ROOT_PATH_PREFABS + "Dungeon/";
	
	public static readonly string UI_ROOT_DUNGEON = "UiDungeon";

	// =====================================================
	// プレハブ系

	/// <summary>
	/// resource load
	/// </summary>
	public UnityEngine.Object Load( string i_prefabName ){
		string path = ROOT_PATH_PREFABS + i_prefabName;
		
		return UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( path ) );
	}

	/// <summary>
	/// resource load
	/// </summary>
	public UnityEngine.Object LoadMonster( string i_prefabName ){
		// "Abc" loads from Prefabs/Monster/Abc. An unknown name makes Resources.Load return null,
		// which Instantiate rejects with an exception.
		string path = ROOT_PATH_MONSTER_PREFABS + i_prefabName;
		
		return UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( path ) );
	}

	/// <summary>
	/// ダンジョンの壁、罠用テクスチャ
	/// </summary>
	public UnityEngine.Object LoadDungeonTexture( string i_prefabName ){
		string path = ROOT_PATH_DUNGEON_PREFABS + i_prefabName;
		
		return UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( path ) );
	}

	public void Destory( UnityEngine.Object i_obj ){
		Destroy( i_obj );
	}
	
	// 不要なアセット破棄実施（重い処理です）
	public void UnloadUnusedAssets(){
		// Unity runs this unload asynchronously, and the returned handle is not kept, so callers
		// cannot wait on it here.
		Resources.UnloadUnusedAssets();
	}
}
