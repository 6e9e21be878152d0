/*
 * Singleton lookup of PurchaseCostData rows by string id, using ordinal string equality. It
 * returns the first match, or null when none fits.
 */
using UnityEngine;

public class PurchaseCostDataManager : ga.SingletonMono<PurchaseCostDataManager>
{
	public PurchaseCostData m_purchaseCostData;

    public PurchaseCostData.Param GetData( string i_stringId )
	{
		PurchaseCostData.Param data = m_purchaseCostData.list.Find(
	        delegate(PurchaseCostData.Param p){
				
	            return p.m_stringId == i_stringId;
	        }
	    );

		return data;
	}

	public void SetPurchaseCostData( PurchaseCostData i_data )
	{
		m_purchaseCostData = i_data;	
	}
}
