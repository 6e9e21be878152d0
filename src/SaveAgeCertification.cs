using System;

// 課金キャップデータ
[System.Serializable]
public class SaveAgeCertification{

	// 計測基準時間
	public long 	m_startTime = 0;

	// 使用した課金額
	public int	m_useRealMoney = 0;
	
	// 申請された年齢区分
	public int 	m_ageRange = 0;
	
}
