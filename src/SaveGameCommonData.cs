/*
 * Serializable save of shared game state. It holds both currencies, reward points, the overflow
 * sale amount, the last cleared dungeon, purchase cap data, per-dungeon clear data and owned
 * items.
 */
using System;

[System.Serializable]
public class SaveGameCommonData{

	// ゲームの通貨管理
	// 仮想通貨
	public int	m_virtualMoney 		= 0;
	
	// ゲーム通貨
	public int	m_gameMoney 		= 0;
	
	// Tapjoy報酬ポイント
	public int  m_tjRewardPoint		= 0;

	// 上限を超えたアイテムの売却金額
	public int m_overHaveItemSaleAmount;
	
	// 前回クリアデータ
	public int	m_lastClearDungeonId 	= 0;

	// 課金のキャップデータ
	public SaveAgeCertification m_ageCertification;

	public SaveDungeonClearData[]	m_clearParam;
	
	public 	SaveItemHaveData[]	m_itemHaveData;

}
