/*
 * Singleton holding two assigned table assets, with a lookup per table: treasure boxes by floor id
 * and monster drops by id.
 */
using UnityEngine;
using ga;

public class DebugCsvTest : SingletonMono<DebugCsvTest>
{
    // フロア宝箱テーブルデータ
    public DungeonFloorTreasureBoxTableData m_treasureBoxTableData;
    // 敵ドロップアイテムテーブルデータ
    public MonsterDropItemTableData m_dropItemTableData;

    /// <summary>
    /// フロア宝箱テーブルデータ取得
    /// </summary>
    public DungeonFloorTreasureBoxTableData.Param GetTreasureBoxTableData(int i_floorId)
    {
        // Find returns the first row whose floor id matches, so duplicate ids resolve to the
        // earliest row; with no match it returns the default for Param.
        DungeonFloorTreasureBoxTableData.Param prm = m_treasureBoxTableData.list.Find(p => p.m_floorId == i_floorId);
        return prm;
    }
    
    /// <summary>
    /// 敵ドロップアイテムテーブルデータ取得
    /// </summary>
    public MonsterDropItemTableData.Param GetMonsterDropItemData(int i_id)
    {
        // Same lookup rule as above: the first row with a matching id, or the default for Param.
        MonsterDropItemTableData.Param prm = m_dropItemTableData.list.Find(p => p.m_id == i_id);
        return prm;
    }
}
