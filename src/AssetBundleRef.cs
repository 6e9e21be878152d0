/*
 * Tracks one bundle's download: its name, time-out, the WWW, and a done flag that the manager
 * polls. downloadAssetBundle checks that the local file exists, then loads through the cache,
 * checking every frame until it finishes, errors or times out. On an error or time-out it disposes
 * the WWW and throws. doneAndUnload releases the WWW and bundle; waitAndLoad lets a second caller
 * wait for the first download and retry if it left nothing.
 */
using UnityEngine;

// ===================================
//
// アセットバンドル単位クラス
//
// ===================================
public class AssetBundleRef
{
	// -----------------------------------
	// public
	// -----------------------------------
	public WWW m_www = null;
	public string m_url;					// ロード先URL
	public string m_bundleName;				// アセットのパス
	public float m_timeout;					// タイムアウト時間
	/// <summary>
	/// Set on every exit of the download, including failures.
	/// </summary>
	public bool m_isDone = false;			// 終了フラグ

	// -----------------------------------
	//
	// コンストラクタ
	//
	// -----------------------------------
	public AssetBundleRef( string url, string bundleName, float timeout )
	{
		m_url = url;
		m_bundleName = bundleName;
		m_timeout = timeout;

		m_isDone = false;
	}




	// -----------------------------------
	//
	// アセットバンドルダウンロード
	//
	// -----------------------------------
	public System.Collections.IEnumerator downloadAssetBundle()
	{
		// Waits until Unity's cache system is ready before LoadFromCacheOrDownload is used.
		while( !Caching.ready )
		{
			yield return null;
		}

		// The existence check uses the folder returned for false, while the load below uses the
		// folder returned for true; both append the bundle name and ".unity3d".
		string path = AppUtil.GetPathAssetBundleFolder( false ) + m_bundleName + ".unity3d";
		if( System.IO.File.Exists( path ) == false )
		{
			Debug.LogError( "File Not Found :  " + path );
			m_www = null;
			m_isDone = true;
			yield break;
		}


		// バンドルファイルのパスを取得
		string filePath = AppUtil.GetPathAssetBundleFolder( true ) + m_bundleName + ".unity3d";
		// Version 0 is passed, so any cached copy stored with version 0 is reused instead of being
		// loaded again.
		m_www = WWW.LoadFromCacheOrDownload( filePath, 0 );


		float timer = 0;
		// Each frame checks completion, then error, then time-out, then adds the frame time. With
		// m_timeout 30 it throws after about 30 seconds of summed frame time; the thrown
		// UnityException ends the coroutine with m_isDone already true, so waiters stop.
		while( m_isDone == false )
		{
			// 行成功してたら抜ける
			if( m_www.isDone == true )
			{
				break;
			}
			// エラー発生してたら抜ける
			if( m_www.error != null )
			{
				string error = m_www.error;
				m_www.Dispose();
				m_www = null;
				m_isDone = true;
				throw new UnityException( "WWW download had an error: " + error );
			}
			// タイムアウト 発生してたら抜ける
			if( timer > m_timeout )
			{
				m_www.Dispose();
				m_www = null;
				m_isDone = true;
				throw new UnityException( "Time Out....." );
			}
			// タイマーを進める
			timer += Time.deltaTime;

			yield return 0;
		}
		m_isDone = true;
	}

	// -----------------------------------
	//
	// アンロード
	//
	// -----------------------------------
	public void doneAndUnload()
	{
		// The flag is set first so that any loop in waitAndLoad or wait ends even when there is
		// nothing to free.
		m_isDone = true;

		if( m_www == null )
		{
			return;
		}
		
		if( m_www.assetBundle == null )
		{
			m_www.Dispose();
			m_www = null;
			return;
		}

		m_www.assetBundle.Unload( true );
		m_www.Dispose();
		m_www = null;
	}
	
	// -----------------------------------
	//
	// 待機
	//
	// -----------------------------------
	public System.Collections.IEnumerator waitAndLoad()
	{
		// Waits for the done flag for at most m_timeout seconds of summed frame time.
		float timer = 0;
		while( m_isDone == false )
		{
			// タイムアウト 発生してたら抜ける
			timer += Time.deltaTime;
			if( timer > m_timeout )
			{
				break;
			}
			
			yield return 0;
		}
		// Loads again only when the first download left nothing (file missing, error or time-out).
		if( m_www == null )
		{
			m_isDone = false;
			yield return downloadAssetBundle();
		}
	}
	
	/// <summary>
	/// Has no time-out; it returns only once m_isDone becomes true.
	/// </summary>
	public System.Collections.IEnumerator wait()
	{
		while( m_isDone == false )
		{
			yield return 0;
		}
	}


}
