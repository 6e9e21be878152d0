/*
 * Keeps the format version string of each of the four save files in version.dat. Initialize passes
 * the AppDefine version strings in eType order. An eType value is therefore the index given to the
 * base class's IsValidSaveDataVersion, InitSaveData and ReflectAppToSaveData. Save follows the
 * same static-flag pattern as the other save classes but writes no timing logs.
 */
using System;
using System.Threading;
using UnityEngine;
using ga;


/// <summary>
/// セーブデータクラス(バージョン)
/// </summary>
public class SaveDataVersion : SaveDataSaveVersionBase
{
	// バージョン表
	public enum eType
	{
		/// <summary>
		/// Values are array indices and must stay in the same order as the strings passed in
		/// Initialize.
		/// </summary>
		SYSTEM	= 0,	///< システム
		COMMON	= 1,	///< ゲーム_共通
		HOME	= 2,	///< ゲーム_ホーム
		DUNGEON	= 3,	///< ゲーム_ダンジョン
	}

	//--------------------------------------------------
	/// <summary>
	/// セーブ処理
	/// </summary>
	/// <remarks>
	/// 非同期でやるとおかしな事になる
	/// 原因は原因は恐らくアプリ側で使用しているメモリが壊されているという事
	/// そのため一部メモリはこのセーブ中に起こり得る事を防止するため、最初にこのセーブクラスに全てを保持させてからセーブ処理へ
	/// </remarks>
	/// <returns>none</returns>
	private static bool					s_is_data_saving 		= false;///< 非同期セーブ中かどうか
	private static SaveVersionDataArray	s_data_save				= new SaveVersionDataArray();	///< 非同期セーブ用のワークメモリ
	private static string				s_data_path;		///< 非同期セーブ用のパス
	/// <summary>
	/// A call made while a threaded save is running is dropped.
	/// </summary>
	public void Save( bool i_is_sync )		///< i_is_sync: 同期なら true
	{
		if ( s_is_data_saving )
		{
			return;
		}

		s_data_save = SaveData;
		s_data_path = GetPath() + FileName;

		if ( i_is_sync )
		{
			SaveImpl();
		}
		else
		{
			s_is_data_saving = true;
			Thread wk_thread = new Thread( new ThreadStart( SaveImpl ) );
			wk_thread.Start();
		}
	}
	private static void SaveImpl()
	{
		try
		{
			FileUtility.Write( s_data_save, s_data_path );
		}
		catch ( Exception e )
		{
			Debug.Log( "[E]Save:" + s_data_path );
		}
		s_is_data_saving = false;
	}

	//--------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <remarks>
	/// ファイル名やセーブデータ本体クラスを格納
	/// </remarks>
	/// <returns>none</returns>
	public void Initialize()
	{
		base.Initialize(	"version.dat",
							new string[]
							{
								AppDefine.SAVEDATA_SYSTEM_VERSION,		// システム
								AppDefine.SAVEDATA_GAME_COMMON_VERSION,	// ゲーム_共通
								AppDefine.SAVEDATA_GAME_HOME_VERSION,	// ゲーム_ホーム
								AppDefine.SAVEDATA_GAME_DUNGEON_VERSION	// ゲーム_ダンジョン
							}
		);
	}

	//--------------------------------------------------
	/// <summary>
	/// 表示デバッグ用
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void Disp()
	{
		// Logs each stored version up to its first '\0'. An entry that is still zero-filled logs
		// an empty line.
		SaveVersionData[] ary = SaveData.m_versionArray;
		foreach ( SaveVersionData sVer in ary )
		{
			int length = GetCharArrayValidLength( sVer.m_version );
			string sVerStr = string.Empty;
			for ( int i=0; i<length; i++ )
			{
				sVerStr += sVer.m_version[i];
			}
			Debug.Log( sVerStr );
		}
	}
}
