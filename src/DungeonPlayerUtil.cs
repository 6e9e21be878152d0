/*
 * Static checks on the current player's data, read through GameManager: death when HP is 0 or
 * below, and abnormal states stored as bits in one int.
 */
using UnityEngine;
using ga;

public class DungeonPlayerUtil
{
	/// <summary>
	/// 死んでいるかをチェック
	/// </summary>
	/// <returns>死んでいれば[true].生きていれば[false].</returns>
	public static bool IsDeadPlayer()
	{
		UserData data = SingletonMono<GameManager>.instance.UserData;
		return data.Hp <= 0;
	}

	/// <summary>
	/// 状態異常になっているかをチェック
	/// </summary>
	/// <returns>なっていた場合[true].でなければ[false].</returns>
	public static bool CheckAbnormal()
	{
		UserData data = SingletonMono<GameManager>.instance.UserData;
		// True for any positive state value.
		return data.AbnormalInfo.State > 0;
	}

	/// <summary>
	/// 状態異常になっているかをチェック
	/// </summary>
	/// <param name='i_abnormalStateId'>
	/// チェックするid.
	/// </param>
	/// <returns>なっていた場合[true].でなければ[false].</returns>
	public static bool CheckAbnormal( int i_abnormalStateId )
	{
		// Ids count from 1: id 1 tests the value 1, and id 3 tests the value 4.
		int flag = 1 << ( i_abnormalStateId - 1 );
		return DungeonUtil.CheckFlag( SingletonMono<GameManager>.instance.UserData.AbnormalInfo.State, flag ) != 0;
	}
}
