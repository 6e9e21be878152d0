/*
 * Loads an asset bundle from StreamingAssets through Unity's download cache in a coroutine. The
 * cache is wiped first, so the file goes through the download path on each run. The coroutine
 * instantiates the bundle's main asset and logs any ListenData rows it holds. It then unloads the
 * bundle while keeping the objects it instantiated. Start loads the second path as version 1; the
 * first path is only logged.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CachingLoadTest : MonoBehaviour
{

    private GameObject m_bundleObj;
    private GameObject m_enemyRootObj;
    private GameObject m_enemyObj;
	// Use this for initialization
	void Start ()
    {
        // キャシュクリア
        Caching.CleanCache();

        string path = "file://"+Path.Combine(Application.streamingAssetsPath, "GameObject2.unity3d");
        string path2 = "file://" + Path.Combine(Application.streamingAssetsPath, "Asset007.unity3d");
        Debug.Log("url:"+path);
        StartCoroutine(DownloadAndCache("Cube", path2,1));
	}

    /// <summary>
    /// LoadFromCacheOrDownload keys the cache on url and version, so a cached copy with the same
    /// version number is reused instead of read again.
    /// </summary>
    public IEnumerator DownloadAndCache(string assetName,string url, int version = 1)
    {
        // キャッシュ準備完了を待つ
        while (!Caching.ready)
        {
            // LoadFromCacheOrDownload is not started until the cache system reports ready; each
            // loop pass waits one frame.
            yield return null;
        }

        // リクエストを作成
        using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
        {
            // ダウンロード終了待ち
            yield return www;

            // エラーチェック
            if (www.error!=null)
            {
                throw new System.Exception("WWWダウンロードにエラーがありました:" + www.error);
            }

            AssetBundle bundle = www.assetBundle;
            // Data that is not an asset bundle gives no bundle; like an error, it ends the coroutine.
            if (bundle == null)
            {
                throw new System.Exception("アセットバンドルを取得できませんでした:" + url);
            }

            if(bundle != null)
            {
                // データのマージ
                m_bundleObj = GameObject.Instantiate(bundle.mainAsset) as GameObject;
            }
            else
            {
                m_bundleObj = GameObject.Instantiate(bundle.Load(assetName)) as GameObject;
            }

            // The main asset is instantiated a second time and cast with as, which yields null
            // when it is not a ListenData, and the loop is then skipped.
            ListenData data = GameObject.Instantiate(bundle.mainAsset) as ListenData;
            if (data != null)
            foreach (ListenData.Param p in data.list)
            {
                Debug.Log(p.m_id+" "+p.m_text);
            }
            if (m_bundleObj!=null)
            {
                Debug.Log("get gameobject success");
            }
            else
            {
                Debug.Log("get gameobject failed");
            }
            
            // Unload(false) frees the bundle's data but leaves objects already instantiated from
            // it in the scene.
            bundle.Unload(false);

            if(m_bundleObj)
            {
                SetObject();
            }
            
        }
    }

    public void SetObject()
    {
    }
}
