using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


/// <summary>
/// ダンジョンリザルトデータクラス.
/// 説明.
/// ダンジョンリザルトのデータ管理用.
/// </summary>
public class DungeonResultData
{
    /// <summary>
    /// ステート
    /// </summary>
    public enum eResultState
    {
        /// <summary>
        /// The numeric values are restored from save data by casting in DungeonResult.Load, so the
        /// order of these members must not change.
        /// </summary>
        NONE = 0,       /// なし
        
		FORCE_EXIT,		/// 強制全滅.
		SAFETY_EXIT,	/// 帰還.
		CONTINUE,		/// コンテニュー.

		BATTLE,			/// バトル.
		CLEAR,			/// ダンジョンクリア.
    }

	//----------------------------------------------
	// 内部変数.

	public eResultState		m_state;

    //----------------------------------------------
    // メンバ関数

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public DungeonResultData()
    {
    }

	/// <summary>
	/// ステートを取得.
	/// </summary>
	public eResultState State {
		get {
			return m_state;
		}
		set {
			 m_state = value;
		}
	}
}
