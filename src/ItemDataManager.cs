/*
 * Keeps the item table passed to SetItemData and answers lookups by id. Each SetItemData call also
 * rebuilds the list of items that need at least one material.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDataManager : ga.SingletonMono<ItemDataManager> 
{
    public ItemData m_data;

    private List<ItemData.Param> m_compositList = new List<ItemData.Param>();

    // アイテムの情報を取得する（返値は構造体）
    public ItemData.Param GetItemData( int i_id  )
    {
        // Returns the first entry with the id, or the type's default when none matches.
        ItemData.Param retValue = m_data.list.Find(p=>p.m_id == i_id);
        return retValue;
    }

    //全データリスト取得
    public List<ItemData.Param> ItemDataList {
    	get { return m_data.list; }
    }
    
    public List<ItemData.Param> CompoistList {
        get { return m_compositList; }
    }

    protected override void initializeSingleton()
    {
    	//データの読み込みはこっちではできないよー
    }

    public void SetItemData( ItemData i_data ) {
    	m_data = i_data;
        // Cleared first so repeated calls never keep items from an earlier table.
        m_compositList.Clear();
        foreach( var item in m_data.list )
        {
            int materialCount = 0;
            // An item joins the list once any of its MATERIAL_PATTERN_NUM slots has a quantity
            // above zero.
            for( int ii = 0; ii < AppDefine.MATERIAL_PATTERN_NUM; ii++ )
            {
                if( item.m_materialData[ ii ].m_num > 0 )
                {
                    materialCount += 1;
                }
            }
            if( materialCount > 0 )
            {
                m_compositList.Add( item );
            }
        }
    }
}
