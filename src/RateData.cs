/*
 * Plain record of an index and a rate sum, with a select count starting at 0.
 */
using UnityEngine;

public class RateData
{
	public int m_index;

	public int m_rateSum;

	public int m_selectCount;

	public RateData( int i_index, int i_rateSum ){
		m_index			= i_index;
		m_rateSum		= i_rateSum;
		m_selectCount	= 0;
	}
}
