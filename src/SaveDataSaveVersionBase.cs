using System;
using ga;


/// <summary>
/// セーブデータのベースクラス(バージョンが付いているもの)
/// </summary>
public class SaveDataSaveVersionBase : SaveDataSaveBase< SaveVersionDataArray >
{
	private string[] m_curVersion;

	//--------------------------------------------------
	/// <summary>
	/// 初期化するセーブデータを作成
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public override void InitSaveData()
	{
		ReflectAppToSaveData();
	}
	/// <summary>
	/// Sets only the version entry at i_index, so each save file can be stamped on its own.
	/// </summary>
	public void InitSaveData( int i_index )
	{
		ReflectAppToSaveData( i_index );
	}
	//--------------------------------------------------
	/// <summary>
	/// アプリ情報からセーブデータに反映
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public override void ReflectAppToSaveData()
	{
		int length = m_curVersion.Length;
		for ( int i=0; i<length; i++ )
		{
			// Replaces the 16-char cleared buffer with an array exactly as long as the version
			// string.
			SaveData.m_versionArray[i].m_version = m_curVersion[i].ToCharArray();
		}
	}
	public void ReflectAppToSaveData( int i_index )
	{
		SaveData.m_versionArray[i_index].m_version = m_curVersion[i_index].ToCharArray();
	}
	//--------------------------------------------------
	/// <summary>
	/// セーブデータからアプリ情報に反映
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public override void ReflectSaveDataToApp()
	{
		// 必要なし
	}
	//--------------------------------------------------
	/// <summary>
	/// セーブしたデータがバージョンに合ってるかどうかを判定
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public bool IsValidSaveDataVersion( int i_index )
	{
		bool ret = true;

		SaveVersionData s_ver_data = SaveData.m_versionArray[i_index];
		string cur_version = m_curVersion[i_index];
		// The saved characters up to the first '\0' must match the current version exactly,
		// length included; an entry never written (length 0) passes.
		int length = GetCharArrayValidLength( s_ver_data.m_version );
		if ( length > 0 && length != cur_version.Length )
		{
			return false;
		}
		for ( int i=0; i<length; i++ )
		{
			// Both versions have the same length here, or the loop does not run.
			if ( s_ver_data.m_version[i] != cur_version[i] )
			{
				ret = false;
				break;
			}
		}

		return ret;
	}


	//--------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void Initialize( string i_fileName, string[] i_curVersion )
	{
		base.Initialize( i_fileName, new SaveVersionDataArray() );

		int length = i_curVersion.Length;
		// Version entries follow the order of i_curVersion, which SaveDataVersion.eType indexes.
		m_curVersion			= new string[length];
		SaveData.m_versionArray	= new SaveVersionData[length];
		for ( int i=0; i<length; i++ )
		{
			m_curVersion[i] = i_curVersion[i];
			SaveData.m_versionArray[i] = new SaveVersionData();
			// Each version buffer is 16 zeroed chars, so an entry never written reads as length 0
			// and passes the validity check.
			SaveData.m_versionArray[i].m_version = new char[16];
			Array.Clear( SaveData.m_versionArray[i].m_version, 0, 16 );
		}
	}
}
