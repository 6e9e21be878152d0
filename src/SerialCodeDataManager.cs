using ga;


/// <summary>
/// シリアルコードデータ管理クラス
/// </summary>
/// <remarks>
/// none
/// </remarks>
public class SerialCodeDataManager : SingletonMono<SerialCodeDataManager>
{
	//--------------------------------------------------
	// メンバー変数
	public SerialCodeData	m_data;					///< シリアルコードテキストデータ


	//--------------------------------------------------
	/// <summary>
	/// シリアルコードテキストデータ取得
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>シリアルコードテキストデータ情報</returns>
	public SerialCodeData.Param GetSerialCodeData(	int i_id )	///< 検索に使用する値
	{
		// Returns null when no entry has the given id.
		SerialCodeData.Param ret = m_data.list.Find(
			p => p.m_id == i_id
		);
		return ret;
	}


	//--------------------------------------------------
	/// <summary>
	/// シリアルコードテキストデータ設定
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <returns>none</returns>
	public void SetSerialCodeData(	SerialCodeData i_data	)	///< シリアルコードテキストデータ
	{
		m_data = i_data;
	}
}
