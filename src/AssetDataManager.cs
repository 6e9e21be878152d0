/*
 * Wraps the list in an AssetData object with a count, the whole list, and lookups by id or file
 * name; the lookups use List.Find, which returns the first match or the type's default when none
 * matches.
 */
using System.Collections.Generic;

public class AssetDataManager : ga.SingletonMono<AssetDataManager>
{
	public AssetData	m_data;

	public int GetDataNum()
	{
		return m_data.list.Count;
	}

	public List<AssetData.Param>	GetDataList()
	{
		return m_data.list;
	}

	public AssetData.Param GetAssetData( int i_id )
	{
		// With duplicate ids, the first entry in list order is returned.
		AssetData.Param		ret = m_data.list.Find( p => p.m_id == i_id );
		
		return ret;
	}
	public AssetData.Param GetAssetData( string i_fileName )
	{
		AssetData.Param		ret = m_data.list.Find( p => p.m_fileName == i_fileName );
		
		return ret;
	}

}
