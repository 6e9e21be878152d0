using UnityEngine;
using ga;

/// <summary>
/// テキストデータマネージャー.
/// </summary>
public class TextDataManager : SingletonMono<TextDataManager> 
{
	public TextData m_data;

	/// <summary>
	/// テキストデータの取得
	/// </summary>
	public TextData.Param GetTextData(string i_stringId)
	{
		// Returns the first entry whose id matches, or null when none does; m_data must be set
		// first.
		TextData.Param param = this.m_data.list.Find(p => p.m_stringId == i_stringId);
		return param;
	}

	/// <summary>
	/// テキストデータのセット
	/// </summary>
	public void SetTextData(TextData i_data)
	{
		this.m_data = i_data;
	}
}
