/*
 * Keeps two pools: downloaded bundles by bundle name, and objects loaded from them by asset name.
 * A numeric id plus a kind is turned into a bundle name such as "Monster007" and an asset name
 * taken from the data managers. The download coroutines create one AssetBundleRef per bundle name
 * and run its download, and some of them then load the named asset into the asset pool. The
 * getters read the pools; the unload methods free entries and remove them. Both pools are created
 * only in initializeSingleton, so every other member relies on it having run first.
 */
using UnityEngine;

// ===================================
//
// アセットバンドル管理クラス
//
// ===================================
public class AssetBundleManager : ga.SingletonMono<AssetBundleManager>
{
	// -----------------------------------
	// public
	// -----------------------------------

	// アセットバンドル識別タイプ
	public enum eBundleKindType
	{
        /// <summary>
        /// The kind chooses the name prefix in CreateBundleName and the source of the asset name in
        /// CreateAssetName.
        /// </summary>
        Monster = 0,
        Sound,
        Asset,
	}

	// -----------------------------------
	// private
	// -----------------------------------
	private System.Collections.Generic.Dictionary< string,AssetBundleRef > m_assetBundlePool;
	/// <summary>
	/// Keyed by the asset name alone, because the type suffix added elsewhere is always empty.
	/// Assets with the same name share one slot, and AddAsset keeps the first one added.
	/// </summary>
	private System.Collections.Generic.Dictionary< string, UnityEngine.Object > m_assetPool;

	// -----------------------------------
	//
	// 初期化
	//
	// -----------------------------------
	protected override void initializeSingleton()
	{
		m_assetBundlePool = new System.Collections.Generic.Dictionary< string,AssetBundleRef >();
		m_assetPool = new System.Collections.Generic.Dictionary< string, Object >();
	}

	private void Start()
	{
	}

	// バンドル名送出
	private string CreateBundleName( int i_id, eBundleKindType i_kindType )
	{
		// The id is zero-padded to at least three digits. For example, Monster with id 7 gives
		// "Monster007" and id 1234 gives "Monster1234". A value outside the enum gives an empty
		// string.
		switch( i_kindType )
		{
		case eBundleKindType.Monster:
			return string.Format( "Monster{0:D3}", i_id );

		case eBundleKindType.Sound:
			return string.Format( "Sound{0:D3}", i_id );

		case eBundleKindType.Asset:
			return string.Format( "Asset{0:D3}", i_id );
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Monster and Asset names come from the records in the data managers; Sound reuses the bundle
	/// name pattern.
	/// </summary>
	private string CreateAssetName( int i_id, eBundleKindType i_kindType )
	{
		switch( i_kindType )
		{
		case eBundleKindType.Monster:		
			return ga.SingletonMono< MonsterDataManager >.instance.GetMonsterData( i_id ).m_imageName;
			
		case eBundleKindType.Sound:
			return string.Format( "Sound{0:D3}", i_id );

		case eBundleKindType.Asset:
			return ga.SingletonMono< AssetDataManager >.instance.GetAssetData( i_id ).m_fileName;
		}

		return string.Empty;
	}


	// -----------------------------------
	//
	// プールからアセット取得
	//
	// -----------------------------------
	public Object GetAssetFromPool( string i_assetName, System.Type i_type )
	{
		string typeName = string.Empty;

		// Builds the same key as LoadAsset and AddAsset, so i_type has no effect on the lookup.
		// The result is null until the asset has been loaded.
		string assetKeyName = i_assetName + typeName;

		if( m_assetPool.ContainsKey( assetKeyName ) )
		{
			return m_assetPool[ assetKeyName ];
		}
		
		return null;
	}

	public UnityEngine.Object GetAssetFromPoolForMonster( int i_id )
	{
		string assetName = CreateAssetName( i_id, eBundleKindType.Monster );
		return GetAssetFromPool( assetName, typeof( GameObject ) );
	}

	public UnityEngine.ScriptableObject GetAssetFromPoolForAsset( int i_id )
	{
		string assetName = CreateAssetName( i_id, eBundleKindType.Asset );
		// The explicit cast throws if the object pooled under that name is not a ScriptableObject;
		// null passes through.
		return (UnityEngine.ScriptableObject)GetAssetFromPool( assetName, typeof( ScriptableObject ) );
	}



	// -----------------------------------
	//
	// プールからアセットバンドル取得
	//
	// -----------------------------------
	public AssetBundleRef GetAssetBundleFromPool( string i_bundleName )
	{
		// Null means no download was ever started for this name, or its entry has been removed.
		if( m_assetBundlePool.ContainsKey( i_bundleName ) )
		{
			return m_assetBundlePool[ i_bundleName ];
		}
		
		return null;
	}

	public AssetBundleRef GetAssetBundleFromPoolForMonster( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Monster );
		return GetAssetBundleFromPool( bundleName );
	}
	
	public AssetBundleRef GetAssetBundleFromPoolForAsset( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Asset );
		return GetAssetBundleFromPool( bundleName );
	}
	


	// -----------------------------------
	//
	// アセットバンドルダウンロード
	//
	// -----------------------------------
	public System.Collections.IEnumerator DownloadAssetBundle( string i_url, string i_bundleName, System.Type i_type )
	{
		// When the bundle is already pooled, this waits only if its m_www is still null (a
		// download is running or left nothing); waitAndLoad may retry the download. Otherwise it
		// returns at once.
		if( m_assetBundlePool.ContainsKey( i_bundleName ) )
		{
			if( m_assetBundlePool[ i_bundleName ].m_www == null )
			{
				yield return StartCoroutine( m_assetBundlePool[ i_bundleName ].waitAndLoad() );
			}
			yield break;
		}
		
		// 新しいアセットバンドルを使用制作
		AssetBundleRef bundleRef = new AssetBundleRef( i_url, i_bundleName, 30.0f );
		// Registering before the download starts lets later callers with the same name find the
		// entry and wait, instead of starting a second download.
		AddAssetBundleRef( i_bundleName, bundleRef );
		
		// ダウンロード
		StartCoroutine( bundleRef.downloadAssetBundle() );		
	}

	// -----------------------------------
	//
	// アセットバンドルダウンロードしつつアセットロード
	//
	// -----------------------------------
	public System.Collections.IEnumerator DownloadAndLoadAsset( string i_url, string i_bundleName, string i_assetName, System.Type i_type )
	{
		if( m_assetBundlePool.ContainsKey( i_bundleName ) )
		{
			// An asset load is started here only when the existing entry had no WWW yet; after
			// waiting, the load runs as a separate coroutine.
			if( m_assetBundlePool[ i_bundleName ].m_www == null )
			{
				yield return StartCoroutine( m_assetBundlePool[ i_bundleName ].waitAndLoad() );
				StartCoroutine( LoadAsset( m_assetBundlePool[ i_bundleName ], i_assetName, i_type ) );
			}
			yield break;
		}

		// 新しいアセットバンドルを使用制作
		AssetBundleRef bundleRef = new AssetBundleRef( i_url, i_bundleName, 30.0f );
		AddAssetBundleRef( i_bundleName, bundleRef );
		
		// ダウンロード
		yield return StartCoroutine( bundleRef.downloadAssetBundle() );
		
		// アセットバンドルからアセットをロードする
		yield return StartCoroutine( LoadAsset( bundleRef, i_assetName, i_type ) );
	}


	public System.Collections.IEnumerator DownloadAndLoadAssetForMonster( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Monster );
		string assetName = CreateAssetName( i_id, eBundleKindType.Monster );
		// The path is stored only as the ref's m_url; downloadAssetBundle builds its own paths
		// from the bundle name.
		string path = AppUtil.GetPathAssetBundleFolder( true );

		yield return StartCoroutine( 
			DownloadAndLoadAsset( path, bundleName, assetName, typeof( UnityEngine.GameObject ) )
		);
	}

	public System.Collections.IEnumerator DownloadAndLoadAssetForAsset( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Asset );
		string assetName = CreateAssetName( i_id, eBundleKindType.Asset );
		string path = AppUtil.GetPathAssetBundleFolder( true );

		yield return StartCoroutine( 
			DownloadAndLoadAsset( path, bundleName, assetName, typeof( ScriptableObject ) )
		);
	}



	// -----------------------------------
	//
	// アセットロード
	//
	// -----------------------------------
	private System.Collections.IEnumerator LoadAsset( AssetBundleRef i_bundleRef, string i_assetName, System.Type i_type )
	{
		// LoadAsset returns without touching the pool when there is no WWW, no bundle, or the
		// asset is already pooled.
		if( i_bundleRef.m_www == null )
		{
			yield break;
		}
		
		if( i_bundleRef.m_www.assetBundle == null )
		{
			yield break;
		}
		
		string typeName = string.Empty;

		// プールに登録する名前
		string assetKeyName = i_assetName + typeName;
		if( m_assetPool.ContainsKey( assetKeyName ) )
		{
			// ロード済み
			yield break;
		}

		// ロード
		UnityEngine.Object asset = null;

		// The object is read from request.asset and yielded for one step; a null result leaves the
		// pool unchanged.
		AssetBundleRequest request = i_bundleRef.m_www.assetBundle.LoadAsync( i_assetName, i_type );		
		asset = request.asset;
		yield return asset;
		if( asset == null )
		{
			yield break;
		}
		
		// プールに登録
		AddAsset( i_assetName, asset );
	}




	// -----------------------------------
	//
	// アンロード
	//
	// -----------------------------------
	public void UnloadAllAsset()
	{
		// 個々の開放処理は行わない（アセット毎に解放処理を行うとアセットが使用できなくなる）
		
		// ダウンロードを中断
		StopAllCoroutines();

		// アセットバンドルを全て解放
		foreach( AssetBundleRef bundle in m_assetBundlePool.Values )
		{
			// Both branches call doneAndUnload, which marks the ref done and disposes its WWW;
			// Unload(true) also destroys the objects loaded from that bundle.
			if( bundle.m_isDone == false || bundle.m_www == null )
			{
				// キャッシュダウンロードされているかもしれないのでキャンセルはしない
				bundle.doneAndUnload();
			}
			else
			{
				bundle.doneAndUnload();
			}
		}
		m_assetBundlePool.Clear();

		// アセットを解放
		m_assetPool.Clear();
	}

	// 引数で指定したものを解放
	private void Unload( string i_bundleName, string i_assetName, System.Type i_type )
	{
		// The bundle is removed before its asset. An entry whose WWW is still null is kept by
		// RemoveAssetBundleRef.
		RemoveAssetBundleRef( i_bundleName );

		string typeName = string.Empty;

		string assetKeyName = i_assetName + typeName;
		RemoveAsset( assetKeyName );
	}

	// 敵用
	public void UnloadForMonster( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Monster );
		string assetName = CreateAssetName( i_id, eBundleKindType.Monster );
		Unload( bundleName, assetName, typeof( UnityEngine.GameObject ) );
	}

	public void UnloadForMonsterAll()
	{
		// Walks every monster record; ids with nothing pooled are skipped by the ContainsKey
		// checks in the Remove helpers.
		System.Collections.Generic.List< MonsterData.Param > dataList = ga.SingletonMono< MonsterDataManager >.instance.MonsterDataList;

		for( int i = 0; i < dataList.Count; ++i )
		{
			UnloadForMonster( dataList[ i ].m_id );
		}
	}

	// 素材用
	public void UnloadForAsset( int i_id )
	{
		string bundleName = CreateBundleName( i_id, eBundleKindType.Asset );
		string assetName = CreateAssetName( i_id, eBundleKindType.Asset );
		Unload( bundleName, assetName, typeof( UnityEngine.ScriptableObject ) );
	}

	public void UnloadForAssetAll()
	{
		System.Collections.Generic.List< AssetData.Param > dataList = ga.SingletonMono< AssetDataManager >.instance.GetDataList();

		for( int i = 0; i < dataList.Count; ++i )
		{
			UnloadForAsset( dataList[ i ].m_id );
		}
	}






	// -----------------------------------
	//
	// アセットバンドル操作
	//
	// -----------------------------------
	private void AddAssetBundleRef( string i_bundleName, AssetBundleRef i_bundleRef )
	{
		// A name that is already pooled keeps its existing ref, and the new one is dropped.
		if( m_assetBundlePool.ContainsKey( i_bundleName ) == true )
		{
			return;
		}

		m_assetBundlePool.Add( i_bundleName, i_bundleRef );
	}

	// 引数で指定したアセットバンドルを解放
	private void RemoveAssetBundleRef( string i_bundleName )
	{
		if( m_assetBundlePool.ContainsKey( i_bundleName ) == false )
		{
			return;
		}

		if( m_assetBundlePool[ i_bundleName ] == null )
		{
			m_assetBundlePool.Remove( i_bundleName );
		}

		// Only a ref holding a WWW is unloaded and removed, so an entry that is still downloading
		// or failed stays pooled.
		if( m_assetBundlePool[ i_bundleName ].m_www != null )
		{
			m_assetBundlePool[ i_bundleName ].doneAndUnload();
			m_assetBundlePool.Remove( i_bundleName );
		}
	}


	// -----------------------------------
	//
	// アセット操作
	//
	// -----------------------------------
	private void AddAsset( string i_assetName, UnityEngine.Object i_obj )
	{
		string typeName = string.Empty;

		string assetKeyName = i_assetName + typeName;
		if( m_assetPool.ContainsKey( assetKeyName ) == true )
		{
			return;
		}

		m_assetPool.Add( assetKeyName, i_obj );
	}

	// 指定したアセットを解放
	private void RemoveAsset( string i_assetKeyName )
	{
		if( m_assetPool.ContainsKey( i_assetKeyName ) == false )
		{
			return;
		}
		
		// Resources.UnloadAsset is called before the entry is nulled and removed.
		Resources.UnloadAsset( m_assetPool[ i_assetKeyName ] );
		m_assetPool[ i_assetKeyName ] = null;
		m_assetPool.Remove( i_assetKeyName );
	}





	// -----------------------------------
	//
	// ロード状態取得
	//
	// -----------------------------------
	
	// 全てのアセットバンドルのロードが完了したか
	public bool IsDoneAssetBundleAll()
	{
		// An empty pool counts as done. A failed download also sets m_isDone, so "done" does not
		// mean it succeeded.
		bool isDone = true;
		
		foreach( AssetBundleRef bundleRef in m_assetBundlePool.Values )
		{
			if( bundleRef.m_isDone == false )
			{
				isDone = false;
			}
		}

		return isDone;
	}

	// 個別のアセットバンドルのロードが完了したか
	public bool IsDoneAssetBundleMonster( int i_id )
	{
		AssetBundleRef bundle = GetAssetBundleFromPoolForMonster( i_id );
		
		// An id with no pooled bundle reports true, because nothing is pending for it.
		if( bundle == null )
		{
			return true;
		}

		return bundle.m_isDone;
	}
	public bool IsDoneAssetBundleAsset( int i_id )
	{
		AssetBundleRef bundle = GetAssetBundleFromPoolForAsset( i_id );
		
		if( bundle == null )
		{
			return true;
		}

		return bundle.m_isDone;
	}

}
