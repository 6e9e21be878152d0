/*
 * Singleton holding the quest table and the same rows grouped by category. initializeSingleton
 * creates one empty list per category. SetQuestData replaces the table and refills those lists in
 * table order, so categories 0, 2, 0 leave two rows in list 0 and one in list 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDataManager : ga.SingletonMono<QuestDataManager>
{
	public QuestData m_data;

	private List<QuestData.Param>[]	m_byCategoryList = new List<QuestData.Param>[AppDefine.QUEST_CATEGORY_NUM];

    public QuestData.Param GetQuestData( int i_id )
	{
		QuestData.Param data = m_data.list.Find(
	        delegate(QuestData.Param p){
	            return  p.m_id == i_id;
	        }
	    );

		return data;
	}

	public List<QuestData.Param> QuestList{
		get{
			return m_data.list;
		}
	}

	public List<QuestData.Param>[] ByCategoryList{
		get{
			return m_byCategoryList;
		}
	}

	protected override void initializeSingleton(){

		for( int i = 0;i < m_byCategoryList.Length; ++i ){
			m_byCategoryList[i] = new List<QuestData.Param>();
		}
	}

	public void SetQuestData( QuestData i_data )
	{
		m_data = i_data;

		for( int i = 0;i < m_byCategoryList.Length; ++i ){
			m_byCategoryList[i].Clear();
		}

		foreach( QuestData.Param param in m_data.list ){
			// m_category must lie in 0..QUEST_CATEGORY_NUM-1 to index the array.
			m_byCategoryList[param.m_category].Add( param );
		}
	}
}
