/*
 * Fills NGUI item rows for inventory, sell and shop lists. It finds fixed child names under a row
 * object (Icon, IconName, HaveNum, TxtGold, IconEle01 to IconEle06 and others) and writes their
 * sprites, labels, colours and visibility. The public setup methods share helpers: SetupIcon sets
 * the icon and name, SetHaveNum the count label, SetupElement the bonus slots, and SetVisibleMoney
 * chooses which price label shows. Dimmed rows get grey NGUI colour tags and a half-bright sprite
 * tint. SetupElement writes into a static ElementData table shared by every call, so its values
 * only hold until the next item is set.
 */
using UnityEngine;

/* UIアイテム操作ユーティリティ */
public class UiItemUtil
{
	/// <summary>
	/// Bonus slots in display order. Each entry's sprite name is fixed, and SetupElement overwrites
	/// Param with the values of the item being shown, so this table is state shared by all rows.
	/// </summary>
	private static ElementData[] m_elementDataList = new ElementData[]
	{
		new ElementData("hp_recovery", 0), new ElementData("hp", 0),
		new ElementData("ele_01", 0), new ElementData("ele_02", 0), new ElementData("ele_03", 0), new ElementData("ele_04", 0), new ElementData("ele_05", 0),
		new ElementData("def", 0), new ElementData("st_time", 0)
	};
	/// <summary>
	/// Indexed by item category id and formatted with the rarity, so category 3 with rarity 2 gives
	/// icon_ring002. The first two entries are empty strings.
	/// </summary>
	private static string[] m_spriteNameBase = new string[]
	{
		"", "",
		"icon_mate00{0}", "icon_ring00{0}", "icon_neck00{0}", "icon_tali00{0}", "icon_circ00{0}", "icon_bang00{0}", "icon_mate00{0}", "icon_knife00{0}", "icon_book00{0}", "icon_cloak00{0}", "icon_hat00{0}", "icon_glass00{0}", "icon_earring00{0}", "icon_shoes00{0}"
	};
	/// <summary>
	/// Indexed directly by the recovery status id; SetupElement only reads it for ids above zero.
	/// </summary>
	private static string[] m_stSpriteName = new string[]
	{
		"", "st_poison", "st_palsy", "st_darkness", "st_slow", "st_recovery"
	};

	public class ElementData
	{
		private string m_spriteName;
		private int    m_param;

		public ElementData(string i_spriteName, int i_param)
		{
			m_spriteName = i_spriteName;
		}

		public string SpriteName
		{
			get{ return m_spriteName; }
		}

		public int Param
		{
			get{ return m_param; }
			set{ m_param = value; }
		}
	}

	/* アイテム個数を省略して設定 */
	public static void SetupItemData(GameObject i_obj, ItemData.Param i_data, int i_num = 1, bool i_bDropIntensity = false, bool i_bDispMoney = false, bool i_bEquip = false)
	{
		Transform transMine = i_obj.transform;

		/* マテリアル以外は、相場変動を非表示 */
		SetVisibleMoney(i_obj, i_bDispMoney, false);
		// The New marker is always hidden here; among these methods only SetupShopItemData turns
		// it on.
		Transform transNew = transMine.FindChild("New");
		if(transNew != null)
		{
			transNew.gameObject.SetActive(false);
		}
		
		// 装備中マーク
		Transform trEquip = i_obj.transform.FindChild("EMark");
		// ELine is looked up without a null check, so any row that has EMark must also have ELine.
		if(trEquip != null)
		{
			trEquip.gameObject.SetActive(i_bEquip);
			i_obj.transform.FindChild("ELine").gameObject.SetActive(i_bEquip);
		}

		// With no item, the icon, the name and every bonus slot are hidden instead.
		if(i_data != null)
		{
			/* アイテムデータの設定 */
			SetupIcon(i_obj, i_data, false, i_bDropIntensity);
			
			Transform transRemove = transMine.FindChild("Remove");
			if(transRemove != null)
			{
				// The Remove label is cleared whenever an item is shown.
				transRemove.GetComponent<UILabel>().text = "";
			}
		
			/* 個数表示 */
			SetHaveNum(i_obj, i_num, true, i_bDropIntensity);

			/* 追加要素 */
			SetupElement(transMine, i_data);
		}
		else
		{
			transMine.FindChild("Icon").gameObject.SetActive(false);
			transMine.FindChild("IconName").gameObject.SetActive(false);

			InVisibleElementAll(transMine);

			/* 数表示OFF */
			SetHaveNum(i_obj, 0, true, false);
		}
	}

	/* アイテムの個数を指定してリストへの設定(売る更新用) */
	public static void SetupItemDataSell(GameObject i_obj, ItemData.Param i_data, int i_num = 1, bool i_bBuy = true)
	{
		Transform transMine = i_obj.transform;

		Transform transNew = transMine.FindChild("New");
		if(transNew != null)
		{
			transNew.gameObject.SetActive(false);
		}
		
		SetupIcon(i_obj, i_data);
		// Money display is on, so SetVisibleMoney shows TxtGold and hides TxtGoldShop. i_data is
		// dereferenced below without a check, so it must not be null.
		SetupItemData(i_obj, i_data, i_num, false, true);
		// For items that are not equipment, the bonus slots just filled by SetupItemData are
		// hidden again.
		if(! AppUtil.IsEquipmentItem(i_data.m_categoryId))
		{
			InVisibleElementAll(transMine);
		}

		/* 価値は、購入価格(売却ポップアップ上での仕切り上、これを表示する) */
		Transform transGold = transMine.FindChild("TxtGold");
		if(transGold != null)
		{
			transGold.gameObject.SetActive(true);
			// Buy mode shows the listed price. Sell mode runs the price through
			// AppUtil.GetSellPrice with a count of 1. The result is placed into the c_0250 text
			// format.
			int sellPrice = i_data.m_price;
			if(! i_bBuy)
			{
				sellPrice = AppUtil.GetSellPrice(i_data.m_price, 1);		/* レアによる売却価格増減 */
			}
			string format = TextDataManager.instance.GetTextData("c_0250").m_text;
			transGold.GetComponent<UILabel>().text = string.Format(format, sellPrice);
		}
	}

	/* 個数を省略して商品アイテムを設定 */
	public static void SetupShopItemData(GameObject i_obj, ShopData.Param i_data, int i_haveMoney, int i_haveNum, bool i_bNew, float i_time)
	{
		Transform transMine = i_obj.transform;

		ItemData.Param itemData = ItemDataManager.instance.GetItemData(i_data.m_itemId);

		Transform transNew = transMine.FindChild("New");
		// Shop rows must have a New child. Its looping animation starts at i_time, so the caller
		// sets its phase.
		transNew.gameObject.SetActive(i_bNew);
		if(i_bNew)
		{
			i_obj.animation["New"].wrapMode = WrapMode.Loop;
			i_obj.animation.Play("New");
			i_obj.animation["New"].time = i_time;
		}
		
		/* 所持金額or個数を上限を超えたら暗転 */
		bool bIntencity = false;
		int price = AppUtil.CalcItemBuyPrice(i_data.m_itemId, i_data.m_price);
		// The row is dimmed when the price after CalcItemBuyPrice is above the player's money, or
		// when the held count plus the bundle size would pass the stock limit. For example, 95
		// held plus a bundle of 10 is 105, which dims the row whenever the limit is below 105.
		if(price > i_haveMoney || (i_haveNum + i_data.m_num) > AppDefine.LIMIT_STOCK_ITEM_NUM)
		{
			bIntencity = true;
		}

		/* 情報設定 */
		SetupIcon(i_obj, itemData, false, bIntencity);
		SetVisibleMoney(i_obj, true, false);
		// This runs after SetupIcon, so the shop's goods name replaces the item name in IconName
		// and the icon tint is applied again.
		SetupDropIntensityShop(transMine, i_data, bIntencity, price);

		SetHaveNum(i_obj, 0, false);		/* 個数は非表示 */
		
		InVisibleElementAll(transMine);
	}

	/// <summary>
	/// Writes the goods name and price inside an NGUI colour tag: grey 7f7f7f when dimmed, white
	/// otherwise. The icon is tinted to match.
	/// </summary>
	private static void SetupDropIntensityShop(Transform i_parent, ShopData.Param i_data, bool i_bDropIntensity, int i_price = 0)
	{
		/* 名前 */
		Color color = Color.white;
		string hexa = "ffffff";
		if(i_bDropIntensity)
		{
			hexa = "7f7f7f";
			color.r = 0.5f;
			color.g = 0.5f;
			color.b = 0.5f;
		}
		
		i_parent.FindChild("IconName").GetComponent<UILabel>().text = string.Format("[{0}]{1}[-]", hexa, i_data.m_goodsName); 
	
		/* 価値 */
		if(i_price <= 0)
		{
			// With no positive price passed, the raw listed price is shown, so 300 becomes
			// [ffffff]300G[-].
			i_parent.FindChild("TxtGold").GetComponent<UILabel>().text = string.Format("[{0}]{1}G[-]", hexa, i_data.m_price);
		}
		else
		{
			/* 価格を上書き */
			int price = AppUtil.CalcItemBuyPrice(i_data.m_itemId, i_data.m_price);
			
			// A positive i_price only selects this branch; the value shown is recomputed from the
			// item id and the listed price.
			i_parent.FindChild("TxtGold").GetComponent<UILabel>().text = string.Format("[{0}]{1}G[-]", hexa, price);
		}

		/* 色 */
		i_parent.FindChild("Icon").GetComponent<UISprite>().color = color; 
	}

	/// <summary>
	/// Copies the item's use data into the shared table. It then fills IconEle0N slots from 1
	/// upward with each positive value in table order. A recovery-status slot and an escape slot
	/// follow when there is room, and the remaining slots up to 6 are hidden. Example: hp 10 and
	/// def 5 put sprite hp with +10 in IconEle01 and def with +5 in IconEle02, and hide slots 3 to
	/// 6.
	/// </summary>
	private static void SetupElement(Transform i_parent, ItemData.Param i_data)
	{
		m_elementDataList[0].Param = i_data.m_useData.m_recoveryHp;
		m_elementDataList[1].Param = i_data.m_useData.m_hp;
		// m_atk is indexed by the rune colour constant minus one, so the five attack entries
		// follow the order of the colour constants.
		m_elementDataList[2].Param = i_data.m_useData.m_atk[AppDefine.RUNE_COLOR_RED     - 1];
		m_elementDataList[3].Param = i_data.m_useData.m_atk[AppDefine.RUNE_COLOR_BLUE    - 1];
		m_elementDataList[4].Param = i_data.m_useData.m_atk[AppDefine.RUNE_COLOR_GREEN   - 1];
		m_elementDataList[5].Param = i_data.m_useData.m_atk[AppDefine.RUNE_COLOR_YELLOW  - 1];
		m_elementDataList[6].Param = i_data.m_useData.m_atk[AppDefine.RUNE_COLOR_PERPLE - 1];
		m_elementDataList[7].Param = i_data.m_useData.m_def;
		m_elementDataList[8].Param = i_data.m_useData.m_recoveryTime;

		int dispSqNum = 1;
		foreach(ElementData elementData in m_elementDataList)
		{
			// Zero and negative values take no slot.
			if(elementData.Param <= 0)
			{
				continue;
			}

			// The status and escape entries that follow check the same limit.
			if(dispSqNum > AppDefine.EQUIPMENT_ADD_ELEMENT_NUM)
			{
				Debug.Log("[E]装備の追加要素が多いです(最大6個):" + i_data.m_name);
				break;
			}

			// Slot and text child names are built by appending the counter to a 0, so they only
			// resolve for single-digit slots.
			GameObject go = i_parent.FindChild("IconEle0" + dispSqNum).gameObject;
			go.SetActive(true);
			go.GetComponent<UISprite>().spriteName = elementData.SpriteName;
			go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = "+" + elementData.Param;

			dispSqNum++;
		}

		/* 回復状態異常の追加メッセージ */
		if(i_data.m_useData.m_recoveryStatusId > 0 && dispSqNum <= AppDefine.EQUIPMENT_ADD_ELEMENT_NUM)
		{
			// The status slot uses the sprite for the status id. Its text is one of four entries,
			// c_0150 to c_0153, chosen by whether the item is equipment and whether the id is the
			// all-statuses id.
			GameObject go = i_parent.FindChild("IconEle0" + dispSqNum).gameObject;
			go.SetActive(true);
			int stId = i_data.m_useData.m_recoveryStatusId;
			go.GetComponent<UISprite>().spriteName = m_stSpriteName[stId];

			if(AppUtil.IsEquipmentItem(i_data.m_categoryId))
			{
				if(i_data.m_useData.m_recoveryStatusId != AppDefine.ABNORMAL_STATE_ID_ALL)
				{
					string message = TextDataManager.instance.GetTextData("c_0150").m_text;
					go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = message;
				}
				else
				{
					string message = TextDataManager.instance.GetTextData("c_0151").m_text;
					go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = message;
				}
			}
			else
			{
				if(i_data.m_useData.m_recoveryStatusId != AppDefine.ABNORMAL_STATE_ID_ALL)
				{
					string message = TextDataManager.instance.GetTextData("c_0152").m_text;
					go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = message;
				}
				else
				{
					string message = TextDataManager.instance.GetTextData("c_0153").m_text;
					go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = message;
				}
			}

			dispSqNum++;
		}

		/* 脱出の追加メッセージ */
		if(i_data.m_useData.m_specialEffectId == AppDefine.SPECIAL_EFFECT_ID_ESCAPE && dispSqNum <= AppDefine.EQUIPMENT_ADD_ELEMENT_NUM)
		{
			GameObject go = i_parent.FindChild("IconEle0" + dispSqNum).gameObject;
			go.SetActive(true);
			// Escape shows only its sprite, with empty text.
			go.GetComponent<UISprite>().spriteName = "escape";
			go.transform.FindChild("Txteffect0" + dispSqNum).GetComponent<UILabel>().text = "";

			dispSqNum++;
		}

		/* 表示OFFこない場合は、消す */
		for(int i = dispSqNum; i <= 6; i++)
		{
			// Starts at the first unused slot; when slots up to 6 are all used, nothing is hidden.
			i_parent.FindChild("IconEle0" + i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides IconEle01 to IconEle06; each of these children must exist under the parent.
	/// </summary>
	private static void InVisibleElementAll(Transform i_parent)
	{
		for(int i = 0; i < 6; i++)
		{
			GameObject go = i_parent.FindChild("IconEle0" + (i + 1)).gameObject;
			go.SetActive(false);
		}
	}
	
	/* 個数のみ再設定 */
	public static void SetHaveNum(GameObject i_obj, int i_num, bool i_bVisible = true, bool i_bDropIntensity = false)
	{
		// Rows without a HaveNum child are left untouched.
		Transform transHaveNum = i_obj.transform.FindChild("HaveNum");
		if(transHaveNum == null)
		{
			return;
		}

		/* 個数表示 */
		if(i_bVisible)
		{
			if(i_bDropIntensity)
			{
				// A dimmed count is wrapped in the grey NGUI colour tag, so 3 becomes
				// [7f7f7f]x3[-].
				transHaveNum.GetComponent<UILabel>().text = string.Format("[7f7f7f]x{0}[-]", i_num);
			}
			else
			{
				transHaveNum.GetComponent<UILabel>().text = string.Format("x{0}", i_num);
			}
		}
		else
		{
			// Hiding clears the text rather than deactivating the label.
			transHaveNum.GetComponent<UILabel>().text = "";
		}
	}

	/* アイテムIDからスプライト名が取得 */
	public static string GetItemSpriteName(ItemData.Param i_data)
	{
		string spriteName = "";
		// Rune items map by id to the fixed names icon_ele01 to icon_ele05 and ignore rarity. A
		// rune id outside these five returns an empty string. All other items use the category
		// table.
		if(AppUtil.IsRuneFromItemId(i_data.m_id))
		{
			if(i_data.m_id == AppDefine.ITEM_ID_RUNE_COLOR_RED)
			{
				spriteName = "icon_ele01";	/* ここだけ例外 */
			}
			else if(i_data.m_id == AppDefine.ITEM_ID_RUNE_COLOR_BLUE)
			{
				spriteName = "icon_ele02";	/* ここだけ例外 */
			}
			else if(i_data.m_id == AppDefine.ITEM_ID_RUNE_COLOR_GREEN)
			{
				spriteName = "icon_ele03";	/* ここだけ例外 */
			}
			else if(i_data.m_id == AppDefine.ITEM_ID_RUNE_COLOR_YELLOW)
			{
				spriteName = "icon_ele04";	/* ここだけ例外 */
			}
			else if(i_data.m_id == AppDefine.ITEM_ID_RUNE_COLOR_PERPLE)
			{
				spriteName = "icon_ele05";	/* ここだけ例外 */
			}
		}
		else
		{
			spriteName = string.Format(m_spriteNameBase[i_data.m_categoryId], i_data.m_rarity);
		}

		return spriteName;
	}

	/* アイテム情報を設定(アイコン、名称等) */
	private static void SetupIcon(GameObject i_obj, ItemData.Param i_data, bool i_bNoDispParam = false, bool i_bDropIntensity = false)
	{
		// i_bNoDispParam only hides IconName; the icon itself is always activated. A dimmed item
		// gets a grey name tag and a half-bright tint, while the white branch resets a row that
		// was dimmed before.
		Transform transMine = i_obj.transform;

		GameObject iconObj = transMine.FindChild("Icon").gameObject;
		/* 名称 */
		transMine.FindChild("IconName").gameObject.SetActive(! i_bNoDispParam);
		iconObj.SetActive(true);

		/* アイコン */
		iconObj.GetComponent<UISprite>().spriteName = GetItemSpriteName(i_data);

		/* テキスト表示 */
		string prefabName = "IconName";
		if(i_bDropIntensity)
		{
			transMine.FindChild(prefabName).GetComponent<UILabel>().text = string.Format("[7f7f7f]{0}[-]", i_data.m_name);
			iconObj.GetComponent<UISprite>().color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			transMine.FindChild(prefabName).GetComponent<UILabel>().text = i_data.m_name;
			iconObj.GetComponent<UISprite>().color = UnityEngine.Color.white;
		}
	}
	
	public static void SetVisible(GameObject i_obj, bool i_bVisible)
	{
		// Toggles only the direct children; the object itself stays active.
		foreach(Transform trans in i_obj.transform) {
			trans.gameObject.SetActive(i_bVisible);
		}
	}

	/// <summary>
	/// TxtGold and TxtGoldShop are never both shown. With money on, TxtGoldShop is shown for
	/// materials and TxtGold otherwise; with money off, both are hidden. Either child may be
	/// absent.
	/// </summary>
	private static void SetVisibleMoney(GameObject i_obj, bool i_bDispMoney, bool i_bMaterial)
	{
		Transform transMine = i_obj.transform;

		Transform trans = transMine.FindChild("TxtGold");
		Transform transSale = transMine.FindChild("TxtGoldShop");
		if(trans != null)
		{
			trans.gameObject.SetActive(i_bDispMoney && !i_bMaterial);
		}

		if(transSale != null)
		{
			transSale.gameObject.SetActive(i_bDispMoney && i_bMaterial);
		}
	}
}
