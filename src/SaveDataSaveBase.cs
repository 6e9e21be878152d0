using System;
using ga;
using UnityEngine;


/// <summary>
/// セーブデータのベースクラス
/// </summary>
public class SaveDataSaveBase< Type >
{
	private Type	m_data;				///< セーブデータ本体
	private	string	m_fileName = string.Empty;	///< ファイル名
	
	protected string	FileName	{ get { return m_fileName; }	set { m_fileName = value; } }	///< ファイル名
	public Type	SaveData	{ get { return m_data; }		set { m_data = value; } }		///< セーブデータ本体

	//--------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <remarks>
	/// ファイル名やセーブデータ本体クラスを格納
	/// 派生クラスでは、InitSaveDataとReflectAppToSaveData、ReflectSaveDataToAppをオーバーライドすること
	/// </remarks>
	/// <returns>none</returns>
	public virtual void Initialize( string i_fileName, Type i_data )
	{
		m_fileName	= i_fileName;
		m_data		= i_data;
	}

	//--------------------------------------------------
	/// <summary>
	/// ロード処理
	/// </summary>
	/// <remarks>
	/// 派生クラスでは、Save()メソッドを持たせて、セーブ速度向上のためセーブ毎にスレッドを作成するような処理を作ってあげること
	/// (作成時にはSaveDataSaveVersionBase.csを参考にしたり、SendDataのような待機スレッドを作ってあげる方法もあったり)
	/// </remarks>
	/// <returns>成功: true, 失敗: false</returns>
	public bool Load()
	{
		// The path is the persistent data folder joined with the file name set by Initialize.
		string path = GetPath() + m_fileName;
		try
		{
			// A cast failure, as well as a read failure, is caught below and turns into a false
			// return.
			m_data = (Type)FileUtility.Read( path );
		}
		catch ( Exception e )
		{
			Debug.Log( "[E]Load:" + path + " e:" + e.Message );
			// On failure m_data keeps its previous value.
			return false;
		}

		return true;
	}
	//--------------------------------------------------
	/// <summary>
	/// データのパス作成
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	protected static string GetPath()
	{
		// The trailing slash lets callers append a bare file name.
		string path = UnityEngine.Application.persistentDataPath + "/";
		return path;
	}
	//--------------------------------------------------
	/// <summary>
	/// データの存在チェック
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>有: true, 無: false</returns>
	public bool IsExist()
	{
		string path	= GetPath() + FileName;
		bool ret = FileUtility.IsExist( path );
		return ret;
	}
	//--------------------------------------------------
	/// <summary>
	/// データの初期化処理
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public virtual void InitSaveData()
	{
		ReflectAppToSaveData();
	}
	//--------------------------------------------------
	/// <summary>
	/// アプリ情報からセーブデータに反映
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public virtual void ReflectAppToSaveData()
	{
	}
	//--------------------------------------------------
	/// <summary>
	/// セーブデータからアプリ情報に反映
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public virtual void ReflectSaveDataToApp()
	{
	}
	//--------------------------------------------------
	/// <summary>
	/// char[]配列から有効な個数取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>有効個数</returns>
	protected static int GetCharArrayValidLength( char[] i_chAry )
	{
		// Counts characters up to the first '\0'. For example, ['1','.','2','\0',...] gives 3, and
		// an array with no '\0' gives its full length.
		int length = 0;
		for ( int i=0; i<i_chAry.Length; i++ )
		{
			if ( i_chAry[i].Equals('\0') )
			{
				break;
			}
			length++;
		}
		return length;
	}
	//--------------------------------------------------
	/// <summary>
	/// string型をchar配列型へ変換
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	protected static void ConvertCharArray( ref char[] i_chAry, string i_src )
	{
		// Replaces the array, so its length becomes the string's length and no zero padding is
		// added.
		i_chAry = i_src.ToCharArray();
	}

}
