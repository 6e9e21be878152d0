using UnityEngine;

/// <summary>
/// ダンジョンバトルに必要なパラメータを管理
/// </summary>
[System.Serializable]
public class SaveDungeonBattleData{
	// モンスターと戦闘中である
	public bool m_bBattle = false;


	// 先制判定
	public bool m_bPreemptiveAttack	= false;
	
	// 当たり判定が全部か
	public bool	m_isHitAll;

	// 戦う状態
	public int	m_state;

	// 戦闘中のseq
	public int	m_step;

	// 汎用パラメータ
	public int	m_param1;
	
	// ユーザーの戦闘デッキ
	public int[]	m_userDeck;

	// 敵のデッキ
	public int[]	m_enemyDeck;
	
	// 戦闘回数 dungeonDataにあるがここで持たないと復帰できない
	public int		m_battleTurnNum;

	// バトル履歴の数
	public int 	m_battleHistoryNum;

	// バトル内の履歴
	public SaveDungeonBattleHistory[] m_battleHistoryList;
};
