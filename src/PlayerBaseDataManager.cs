/*
 * Singleton lookup over PlayerBaseData rows by m_id. It returns the first match or null, and the
 * id defaults to 1.
 */
using UnityEngine;

public class PlayerBaseDataManager : ga.SingletonMono<PlayerBaseDataManager>
{
	public PlayerBaseData m_data;

    public PlayerBaseData.Param GetPlayerBaseData( int i_id = 1 )
	{
		PlayerBaseData.Param data = m_data.list.Find(
	        delegate(PlayerBaseData.Param p){
	            return  p.m_id == i_id;
	        }
	    );

		return data;
	}

	public void SetPlayerBaseData( PlayerBaseData i_data )
	{
		m_data = i_data;			
	}
}
