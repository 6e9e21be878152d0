/*
 * System menu panel built on UiHomeBase. _Start resolves the shared list, then builds an option
 * window and a monster picture book list and closes both. SetupButton chooses which source fills
 * the shared button list: the system menu list, the option window or the picture book list. It
 * also chooses which list and scroll bar are shown. The other methods fill the menu list through
 * caller callbacks, open and close the two sub-windows, and build a monster detail dialog. That
 * dialog draws on monster, picture book, drop table and dungeon data, and its picture is loaded by
 * a coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiSystem : UiHomeBase
{
	protected override void _Start()
	{
		// スタートベース
		StartBase();

		// オプションウィンドウ
		m_uiOptWindow = new UiOptionWindow();
		// Built from a scene path and closed at once, so it stays hidden until OpenOptionWindow is
		// called.
		m_uiOptWindow.Setup("UiHome/System/PanelWindow/WinMiddle");
		m_uiOptWindow.Close();

		// モンスター
		m_uiMnstPicBookList = new UiMonsterPictureBookList();
		m_uiMnstPicBookList.Setup();
		m_uiMnstPicBookList.Close();
	}
	protected override void _Update() {	}

	public override void SetupButton(int i_index = 0)
	{
		// The shared list is cleared first; an index outside eButtonSet leaves it empty.
		ButtonList.Clear();
		switch((eButtonSet)i_index)
		{
		//--------------------------------------
		// セレクト
		//--------------------------------------
		case eButtonSet.SELECT:
			// Restores the list found in StartBase in case the monster set swapped it out; its
			// parent and the sibling ScrollBar are then shown again.
			ResetMenuListItem2();
			m_listItem2.transform.parent.gameObject.SetActive(true);
			m_listItem2.transform.parent.parent.FindChild("ScrollBar").gameObject.SetActive(true);
			foreach(var p in m_listItem2.ItemList)
			{
				ButtonList.Add(p.item.gameObject);
			}
			ResetButton();
			SetValidButtonReaction(true, true);
			break;
		//--------------------------------------
		// オプション
		//--------------------------------------
		case eButtonSet.OPTION:
			// Option buttons come from the option window, so the list and its scroll bar are
			// hidden and list scrolling is left untouched.
			m_listItem2.transform.parent.gameObject.SetActive(false);
			m_listItem2.transform.parent.parent.FindChild("ScrollBar").gameObject.SetActive(false);
			foreach(var p in m_uiOptWindow.ButtonList)
			{
				ButtonList.Add(p);
			}
			ResetButton();
			SetValidButtonReaction(true, false);
			break;
		//--------------------------------------
		// モンスター選択
		//--------------------------------------
		case eButtonSet.SELECT_MONSTER:
			m_listItem2.transform.parent.gameObject.SetActive(false);
			m_listItem2.transform.parent.parent.FindChild("ScrollBar").gameObject.SetActive(false);
			// The default list is hidden before m_listItem2 is pointed at the picture book list,
			// whose own parent and ScrollBar are then shown.
			SetMenuListItem2(m_uiMnstPicBookList.GetMenuListItem2());
			m_listItem2.transform.parent.gameObject.SetActive(true);
			m_listItem2.transform.parent.parent.FindChild("ScrollBar").gameObject.SetActive(true);
			foreach(var p in m_uiMnstPicBookList.ButtonList)
			{
				ButtonList.Add(p);
			}
			ResetButton();
			SetValidButtonReaction(true, true);
			break;
		}
	}

#region Windowçóîu
	public void CreateSystemMenuList(List<SystemMain.MenuData> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update)
	{
		ResetMenuListItem2();
		// Callbacks are set before ResetItemList so the items it builds use them, with one item
		// per data entry.
		m_listItem2.OnSetupItemCallback   = i_setup;
		m_listItem2.OnUpdateItemCallback  = i_update;
		m_listItem2.ResetItemList(i_dataList.Count, true);
	}


	/// <summary>
	/// Maps an item index to its position_index in whichever list m_listItem2 currently points at.
	/// </summary>
	public int GetSystemMenuListPositionIndex(int i_itemIndex){ return m_listItem2.ItemList[i_itemIndex].position_index; }


	public void SetupSystemMenuListItem(Transform i_item, SystemMain.MenuData i_data)
	{
		i_item.FindChild("TxtBuy").GetComponent<UILabel>().text = i_data.Title;
	}


	public void DestroySystemMenuList(){ }
#endregion

#region オプションデータ
	private UiOptionWindow m_uiOptWindow;


	public void OpenOptionWindow(OptionData i_option)
	{
		m_uiOptWindow.Open(i_option);
	}

	public void CloseOptionWindow()
	{
		m_uiOptWindow.Close();
	}
#endregion

#region モンスターリストデータ
	private UiMonsterPictureBookList m_uiMnstPicBookList;
	public void OpenMonsterList(List<MonsterData.Param> i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update){ m_uiMnstPicBookList.Open(i_dataList, i_setup, i_update); }
	public void RestoreMonsterList(List<MonsterData.Param> i_dataList){ m_uiMnstPicBookList.Restore(i_dataList); }
	public void SetupMonsterListItem(Transform i_item, int i_no, MonsterData.Param i_data) { m_uiMnstPicBookList.SetupMonsterListItem(i_item, i_no, i_data); }

	public int  GetMonsterListPositionIndex(int i_itemIndex){ return m_uiMnstPicBookList.GetPositionIndex(i_itemIndex); }
	public void CloseMonsterList(){ m_uiMnstPicBookList.Close(); }

	public void OpenMonsterDetail(MonsterData.Param i_data)
	{
		TextDataManager   textMan  = ga.SingletonMono<TextDataManager>.instance;
		MonsterData.Param mnstData = i_data;
		MonsterPictureBookData mnstPicData = ga.SingletonMono<GameManager>.instance.GetMonsterPictureBook(i_data.m_id);
		ItemDataManager itemMan = ga.SingletonMono<ItemDataManager>.instance;

		List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
		DialogWindow.TextData text = null;

		// モンスター名
		text = new DialogWindow.TextData();
		text.ObjName = "TitTxt";
		text.Text = mnstData.m_name;
		texts.Add(text);

		// 強さ
		text = new DialogWindow.TextData();
		text.ObjName = "StatusTxt";
		int[] statusRank = new int[3];
		int[] statusVal = new int[]{ i_data.m_hpMax, i_data.m_atk, i_data.m_def };
		// For each criterion, the rank is the last level j whose threshold m_range[j] is at or
		// below the stat, or 0 if there is none. Example: with thresholds 0, 100, 200, 300, 400
		// and attack 250, levels j=0, 1 and 2 match, so the rank is 2.
		for(int i=0; i<AppDefine.MONSTER_STRENGTH_CRITERIA_KIND_NUM; ++i)
		{
			MonsterStrengthCriteriaData.Param smData = ga.SingletonMono<MonsterDataManager>.instance.GetStrengthCriteriaData(i);
			for(int j=0; j<AppDefine.MONSTER_STRENGTH_CRITERIA_LV_NUM; ++j)
			{
				if(smData.m_range[j] <= statusVal[i])
				{ statusRank[i] = j; }
			}
		}
		string minimumRankString = textMan.GetTextData("h_0513").m_text;
		// Entry n repeats the rank text n+1 times, so rank 2 shows it three times; each rank
		// indexes this five-entry array.
		string[] rankStringList = new string[]{ minimumRankString, minimumRankString + minimumRankString, minimumRankString + minimumRankString + minimumRankString, minimumRankString + minimumRankString + minimumRankString + minimumRankString, minimumRankString + minimumRankString + minimumRankString + minimumRankString + minimumRankString };
		text.Text = string.Format(textMan.GetTextData("h_0515").m_text, rankStringList[statusRank[0]], rankStringList[statusRank[1]], rankStringList[statusRank[2]]);
		texts.Add(text);

		// 登場場所
		string dungeonName = GetMainDungeonName(i_data);
		text = new DialogWindow.TextData();
		text.ObjName = "DungeonTxt";
		text.Text = string.Format(textMan.GetTextData("h_0516").m_text, dungeonName);
		texts.Add(text);

		// 倒した数
		text = new DialogWindow.TextData();
		text.ObjName = "KillNo";
		text.Text = string.Format(textMan.GetTextData("h_0511").m_text, mnstPicData.DefeatNum);
		texts.Add(text);

		// ドロップアイテム
		text = new DialogWindow.TextData();
		text.ObjName = "DropTxt";
		string drops = string.Empty;
		MonsterDropItemTableData.Param dropData = ga.SingletonMono<MonsterDataManager>.instance.GetMonsterDropItemTableData(i_data.m_itemDropTableId);
		for(int i = 0; i < AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM; i++)
		{
			ItemData.Param item = itemMan.GetItemData(dropData.m_detail[i].m_itemId);
			if(item != null)
			{
				// A slot with a drop count above zero shows the item name; otherwise the h_0514
				// text is shown instead. Slots are labelled from 1, and slots whose item is not
				// found are skipped.
				if(mnstPicData != null && 0 < mnstPicData.ItemDropNum[i])
				{ drops += string.Format(textMan.GetTextData("h_0512").m_text, i + 1, item.m_name); }
				else
				{ drops += string.Format(textMan.GetTextData("h_0512").m_text, i + 1, textMan.GetTextData("h_0514").m_text); }
				
				// A newline separates the slots; none is added after the last pattern slot.
				if(i < (AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM - 1))
				{ drops += "\n"; }
			}
		}
		text.Text = drops;
		texts.Add(text);

		// モンスター説明
		text = new DialogWindow.TextData();
		text.ObjName = "MonsterTxt";
		text.Text = i_data.m_explanation;
		texts.Add(text);

		OpenWindow(DialogWindowManager.eType.L_MONSTER, texts);
		// The loading flag is raised before the coroutine that sets the icon is started on this
		// component.
		ga.SingletonMono<DialogWindowManager>.instance.IsLoadingMonsterImage = true;
		StartCoroutine(ga.SingletonMono<DialogWindowManager>.instance.SetMonsterIcon(mnstData.m_imageName, mnstData.m_id));
	}

	public void CloseMonsterDetail()
	{
		// Releases the icon loaded by OpenMonsterDetail.
		ga.SingletonMono<DialogWindowManager>.instance.DestroyMonsterIcon();
	}

	public void OpenMonsterImageDetail(MonsterData.Param i_data)
	{
		MonsterData.Param mnstData = i_data;
		List<DialogWindow.TextData> texts = new List<DialogWindow.TextData>();
		// The image view gets no text entries, only the picture loaded by the coroutine below.
		OpenWindow(DialogWindowManager.eType.L_MONSTER_IMAGE, texts);
		ga.SingletonMono<DialogWindowManager>.instance.IsLoadingMonsterImage = true;
		StartCoroutine(ga.SingletonMono<DialogWindowManager>.instance.SetMonsterImage(mnstData.m_imageName, mnstData.m_id));
	}

	public void CloseMonsterImageDetail()
	{
		ga.SingletonMono<DialogWindowManager>.instance.DestroyMonsterImage();
	}

	/// <summary>
	/// Returns the name of the first dungeon, in list order, that has a floor whose monster table
	/// includes this monster. The tutorial and secret dungeon IDs are skipped, and "NOT FIND" is
	/// returned if no dungeon matches.
	/// </summary>
	private string GetMainDungeonName(MonsterData.Param i_monster)
	{
		DungeonDataManager dungeonMan = ga.SingletonMono<DungeonDataManager>.instance;

		foreach(DungeonData.Param dngn in dungeonMan.DungeonDataList)
		{
			if(dngn.m_id == AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID || dngn.m_id == AppDefine.DUNGEON_SECRET_DUNGEON_ID)
			{ continue; }

			// Counts down the floors of this dungeon that are still to be checked, so the floor
			// loop can stop early. Example: with m_floorNum 3, the loop breaks right after the
			// third floor belonging to this dungeon.
			int floorNum = dngn.m_floorNum;
			foreach(DungeonFloorData.Param floor in dungeonMan.DungeonFloorDataList)
			{
				if(floor.m_dungeonId == dngn.m_id)
				{
					foreach(DungeonFloorMonsterTableData.Param monsterTable in dungeonMan.DungeonFloorMonsterTableDataList)
					{
						if(monsterTable.m_floorId != floor.m_id)
						{ continue; }

						for(int i = 0; i < monsterTable.m_detail.Length; i++)
						{
							if(monsterTable.m_detail[i].m_enemyId == i_monster.m_id)
							{ return dngn.m_dungeonName; }
						}
					}

					floorNum--;
				}

				if(floorNum <= 0)
				{ break; }
			}
		}

		return "NOT FIND";
	}
#endregion

	/// <summary>
	/// Each value is the int index passed to SetupButton.
	/// </summary>
	public enum eButtonSet
	{
		SELECT = 0,
		OPTION = 1,
		SELECT_MONSTER = 2,
	}
}
