using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------
/*!
  * @brief シリアルコードマネージャ
  *
  */
//-----------------------------------------------
public class SerialCodeManager : ga.SingletonMono<SerialCodeManager>
{
	private static readonly string SECRET_KEY = "YOUR_SECRET_KEY";
	private static readonly int RETRY_COUNT_NUM = 5;
	
	private int m_retryCount = 0;
	private GameObject m_wwwObj = null;
	private HttpClientMono m_www = null;
	private string m_responsData = null;
	
	private string m_requestUrl = string.Empty;
	private bool m_isDone = true;

	protected override void initializeSingleton()
	{
	}
	
	public void Initialize()
	{
		// 初回生成
		if( m_wwwObj == null ){
       		m_wwwObj = ga.SingletonMono<ResourceManager>.instance.Load("Www") as GameObject;
		    m_www = m_wwwObj.GetComponent<HttpClientMono>();
		}
		
		m_www.timeout = 20;
		m_www.onSuccess = OnSuccess;
		m_www.onFailed = OnFailed;
		m_www.onTimeout = OnTimeOut;
		m_responsData = string.Empty;
	}
	
	public void Update()
	{
		if (m_isDone)
		{
			return;
		}
		
    	if (m_www.isDone == true)
    	{
			string responseData = GetResponseData();
			
			// まだ処理中でデータが戻ってない
			if( responseData == string.Empty ){
				if( m_retryCount == RETRY_COUNT_NUM ){
					m_isDone = true;
				}else{
					// HTTPが正常終了していなければリトライ
					_Request();
				}
			}else{
				Debug.Log("isDone complete");
				m_isDone = true;
			}
		}
	}
	
	public void Request( string i_serialCode,  bool i_bLock = false )
	{
		m_retryCount = 0;
		m_isDone = false;

		m_requestUrl = CreateURL( i_serialCode, i_bLock );
		_Request();
	}

	private void _Request()
	{
		m_retryCount++;
		StartCoroutine( m_www.requestGET( m_requestUrl ) );		
	}

	//-----------------------------------------------
	/*!
	  * @brief WWW処理が終了しているか取得
	  */
	//-----------------------------------------------
	public bool IsDone()
	{
		return m_isDone;
	}

	//-----------------------------------------------
	/*!
	  * @brief WWW　isDone
	  */
	//-----------------------------------------------
	public bool IsDoneWWW()
	{
		return m_www.isDone;
	}
	
	//-----------------------------------------------
	/*!
	  * @brief レスポンスデータ取得
	  */
	//-----------------------------------------------
	public string GetResponseData()
	{
		return m_responsData;
	}
	
	//-----------------------------------------------
	/*!
	  * @brief OnSuccess
	  */
	//-----------------------------------------------
	private IEnumerator OnSuccess(WWW i_www)
	{
		Debug.Log("OnSuccess:" + i_www.text);
		m_responsData = i_www.text;
		
		yield break;
	}

	//-----------------------------------------------
	/*!
	  * @brief OnFailed
	  */
	//-----------------------------------------------
	private IEnumerator OnFailed(WWW i_www)
    {
		string res = "OnFailed";
		Debug.Log(res);
		m_responsData = string.Empty;
		yield break;
	}

	//-----------------------------------------------
	/*!
	  * @brief OnTimeOut
	  */
	//-----------------------------------------------
	private IEnumerator OnTimeOut(WWW i_www)
	{
		Debug.Log("OnTimeout");
		m_responsData = string.Empty;
		yield break;
	}

	//-----------------------------------------------
	/*!
	  * @brief URL生成
	  */
	//-----------------------------------------------
	private string CreateURL( string i_serialCode, bool i_bLock = false )
	{
		string url = AppUtil.GetPathSerialCode( "?" );
		
		url += string.Format ("code={0}", i_serialCode);
		url += "&os=";
#if UNITY_EDITOR
		url += "android";
#elif UNITY_ANDROID
		url += "android";
#elif UNITY_IPHONE
		url += "iphone";
#endif
		url += string.Format ("&hash={0}", CreateHash256(i_serialCode, SECRET_KEY));
		url += string.Format ("&lock={0}", i_bLock ? 1 : 0 );
		Debug.Log("url:" + url );
		
		return url;
	}
	
	//-----------------------------------------------
	/*!
	  * @brief ハッシュ生成
	  */
	//-----------------------------------------------
	private string CreateHash256(string i_srcStr, string i_keyStr)
	{
		var algorithm = System.Security.Cryptography.SHA256.Create();
		var enc = new System.Text.UTF8Encoding();
		var catStr = i_srcStr + ":" + i_keyStr;
		var bytes = enc.GetBytes(catStr);
		var hash = algorithm.ComputeHash(bytes);
		string result = string.Empty;
		foreach (byte data in hash)
		{
			result += string.Format( "{0,0:x2}", data );
		}
		return result;
	}
}
