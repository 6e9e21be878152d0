/*
 * Serializable data classes. SaveGameHomeData holds equipment slot counts, shop state and arrays
 * of composite, quest-progress and serial-code records. SaveGameDungeonData is the root object
 * that SaveDataGameDungeon fills and writes.
 */
using System;

/// <summary>
/// ホーム画面
/// </summary>
[Serializable]
public class SaveGameHomeData
{
    public int m_equipmentSlotNum;			// 装備状況のスロット数
    public int m_equipmentHaveNum;			// 装備状況を記録しているスロット数
    public int[] m_shopState;
    public SaveCompositData[] m_compositData;
    public SaveQuestProgressData[] m_questProgressData;
    public SaveSerialCode[] m_serialCode;
}

/// <summary>
/// 共通項目
/// </summary>
[Serializable]
public class SaveGameDungeonData
{
    public bool m_bDungeonCreateFloor;      // ダンジョン内のフロア生成が完了したか
    public SaveMonsterPictureBookData[] m_monsterBookData;  //モンスター図鑑データ
    public SaveScenarioData[] m_scenarioData;
    public SaveDungeonData m_dungeonData;
}
