/*
 * Static helpers shared across the game: NGUI sprite, atlas and button swaps, transform reset and
 * name search, item category and rune id checks, rune price markup, second-based time arithmetic
 * with localized duration text, and builders for local save paths and server URLs. Most methods
 * are independent of each other. The time helpers chain, with GetTimeLeftInDateTime relying on
 * GetDiffTimeInSystemTime, and the text helpers read their format strings from TextDataManager.
 * FindChildRecursive and its private helper share one static field for the search result, and the
 * URL helpers all go through GetBaseUrl.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppUtil {
    /// <summary>
    /// Holds the match found by _FindChildRecursive. Because it is static, FindChildRecursive
    /// clears it at the start of every call, and it is only meaningful right after one.
    /// </summary>
    private static Transform	m_tmpTrans = null;
	/// <summary>
	/// Arguments are fractions of the screen, not pixels. Example on a 1000x500 screen with 0.1,
	/// 0.2, 0.6, 0.7: x 100, y 100, width 500, height 250. A right or bottom value below the left
	/// or top value gives a negative size.
	/// </summary>
	public static Rect RectPercent(float i_left, float i_top, float i_right, float i_bottom) {
        float x = Screen.width * i_left;
        float rigth = Screen.width * i_right;
        float y = Screen.height * i_top;
        float bottom = Screen.height * i_bottom;
        return new Rect(x, y, rigth - x, bottom - y);
    }

    /// <summary>
    /// Does nothing when the object has no UISprite. The name passes through string.Format with no
    /// arguments, so any braces in it are treated as format syntax.
    /// </summary>
    public static void ChangeSprite(GameObject i_obj, string i_fileName) {
        var sprite = i_obj.GetComponent<UISprite>();
        if (sprite) {
            sprite.spriteName =string.Format(i_fileName);
        }
    }

    /// <summary>
    /// Sets the replacement on the atlas object the sprite already uses, not on the sprite, so
    /// every sprite sharing that atlas object follows. The loaded object is handed back through the
    /// out parameter even when the target has no UISprite.
    /// </summary>
    public static void ChangeAtlas(out GameObject i_atlasObj, GameObject i_gameObj, string i_fileName) {
        i_atlasObj = ga.SingletonMono<ResourceManager>.instance.LoadMonster(i_fileName) as GameObject;
        UIAtlas newAtlas = i_atlasObj.GetComponent<UIAtlas>();
        UISprite sprite = i_gameObj.GetComponent<UISprite>();

        if (sprite) {
            sprite.atlas.replacement = newAtlas;
        }
    }

    /// <summary>
    /// Same atlas redirection as the overload above, but with an object that is already loaded.
    /// i_obj must be a GameObject carrying a UIAtlas, and that is only looked up after a UISprite
    /// is found.
    /// </summary>
    public static void ChangeAtlas(GameObject i_gameObj, UnityEngine.Object i_obj) {
        UISprite sprite = i_gameObj.GetComponent<UISprite>();
        if (sprite) {
            var go = i_obj as GameObject;
            UIAtlas newAtlas = go.GetComponent<UIAtlas>();
            sprite.atlas.replacement = newAtlas;
        }
    }

    /// <summary>
    /// Each null argument leaves that button state's sprite untouched. An empty string is not null,
    /// so it is assigned. Objects without a UIButton are ignored.
    /// </summary>
    public static void ChangeSpriteUIButton(
        GameObject i_obj,
        string i_fileNameNormal = null,
        string i_fileNameHover = null,
        string i_fileNamePressed = null,
        string i_fileNameDisabled = null) 
    {
        var button = i_obj.GetComponent<UIButton>();
        if (button == null) {
            return;
        }

        if (i_fileNameNormal != null) {
            button.normalSprite = i_fileNameNormal;
        }
        if (i_fileNameHover != null) {
            button.hoverSprite = i_fileNameHover;
        }
        if (i_fileNamePressed != null) {
            button.pressedSprite = i_fileNamePressed;
        }
        if (i_fileNameDisabled != null) {
            button.disabledSprite = i_fileNameDisabled;
        }
    }

    /// <summary>
    /// 座標系リセット
    /// </summary>
    public static void InitTransform(GameObject i_obj) {
        InitTransform(i_obj.transform);
    }

    /// <summary>
    /// Resets the transform to the parent-relative identity: zero position, no rotation and unit
    /// scale.
    /// </summary>
    public static void InitTransform(Transform i_trans) {
        i_trans.localPosition = Vector3.zero;
        i_trans.localRotation = Quaternion.identity;
        i_trans.localScale = Vector3.one;
    }

    /// <summary>
    /// Depth-first search that checks the start transform itself first, then its children in index
    /// order. Returns the first name match, or null when nothing matches.
    /// </summary>
    public static Transform FindChildRecursive(Transform i_trans, string i_name) {
        m_tmpTrans = null;
        _FindChildRecursive(i_trans, i_name);
        return m_tmpTrans;
    }

    private static void _FindChildRecursive(Transform i_trans, string i_name) {
        if (i_trans.name == i_name) {
            m_tmpTrans = i_trans;
            return;
        }

        // The check after each child stops the walk as soon as any branch has set the shared
        // result, so later siblings are never visited.
        for (var i = 0; i < i_trans.childCount; i++) {
            _FindChildRecursive(i_trans.GetChild(i), i_name);
            if (m_tmpTrans != null) {
                return;
            }
        }
    }

    /// <summary>装備アイテムかどうか</summary>
    public static bool IsEquipmentItem(int i_category) {
        // Twelve categories count as equipment. Any other value, including unknown ones, returns
        // false.
        if (i_category ==	AppDefine.ITEM_CATEGORY_BRACELET ||
            i_category ==	AppDefine.ITEM_CATEGORY_HAIR_ACCESSORY ||
            i_category ==	AppDefine.ITEM_CATEGORY_NECKLACE ||
            i_category ==	AppDefine.ITEM_CATEGORY_RING ||
            i_category ==	AppDefine.ITEM_CATEGORY_TALISMAN ||
            i_category ==	AppDefine.ITEM_CATEGORY_WEAPON ||
            i_category ==	AppDefine.ITEM_CATEGORY_MAGIC_BOOK ||
            i_category ==	AppDefine.ITEM_CATEGORY_WEAR ||
            i_category ==	AppDefine.ITEM_CATEGORY_HAT ||
            i_category ==	AppDefine.ITEM_CATEGORY_GLASSES ||
            i_category ==	AppDefine.ITEM_CATEGORY_SHOES ||
	        i_category ==	AppDefine.ITEM_CATEGORY_EARRING)
		{
            return true;
        }
        return false;
    }

    /// <summary>装着中かどうか</summary>
    public static bool IsEquipped(UserData.ItemInfo i_itemInfo) {
        return IsEquipped(i_itemInfo.State);
    }

    public static bool IsEquipped(int i_state) {
        // An item counts as equipped only when its state is one of the five slot states.
        if (i_state == AppDefine.ITEM_STATE_EQUIP_SLOT1 ||
            i_state == AppDefine.ITEM_STATE_EQUIP_SLOT2 ||
            i_state == AppDefine.ITEM_STATE_EQUIP_SLOT3 ||
            i_state == AppDefine.ITEM_STATE_EQUIP_SLOT4 ||
            i_state == AppDefine.ITEM_STATE_EQUIP_SLOT5) {
            return true;
        }
        return false;
    }

    /// <summary>ルーンの色からItemIdを取得</summary>
    public static int GetRuneItemIdFromRuneColor(int i_color) {
        int[] colors = {
            AppDefine.ITEM_ID_RUNE_COLOR_RED,
            AppDefine.ITEM_ID_RUNE_COLOR_BLUE,
            AppDefine.ITEM_ID_RUNE_COLOR_GREEN,
            AppDefine.ITEM_ID_RUNE_COLOR_YELLOW,
            AppDefine.ITEM_ID_RUNE_COLOR_PERPLE,
        };
        // Colors are 1-based: 1 picks the red entry and 5 the purple one. A color of 0 or anything
        // above 5 throws IndexOutOfRangeException.
        return colors[i_color - 1];
    }

    /// <summary>ルーンのItemIdから色を取得</summary>
    public static int GetRuneColorFromRuneItemId(int i_itemId) {
        int[] colors = {
            AppDefine.RUNE_COLOR_RED,
            AppDefine.RUNE_COLOR_BLUE,
            AppDefine.RUNE_COLOR_GREEN,
            AppDefine.RUNE_COLOR_YELLOW,
            AppDefine.RUNE_COLOR_PERPLE,
        };
        // Same 1-based lookup as above, indexed by the given id minus one, so only values 1 to 5
        // are accepted.
        return colors[i_itemId - 1];
    }

    /// <summary>アイテムIDからルーンかどうか</summary>
    public static bool IsRuneFromItemId(int i_itemId) {
        if (i_itemId == AppDefine.ITEM_ID_RUNE_COLOR_RED ||
            i_itemId == AppDefine.ITEM_ID_RUNE_COLOR_BLUE ||
            i_itemId == AppDefine.ITEM_ID_RUNE_COLOR_GREEN ||
            i_itemId == AppDefine.ITEM_ID_RUNE_COLOR_YELLOW ||
            i_itemId == AppDefine.ITEM_ID_RUNE_COLOR_PERPLE) {
            return true;
        }
        return false;
    }

    /// <summary>アイテムIDからゲーム内通貨かどうか</summary>
    public static bool IsGameMoneyFromItemId(int i_itemId) {
        if (i_itemId == AppDefine.ITEM_ID_GAME_MONEY) {
            return true;
        }
        return false;
    }

    /// <summary>装備スロットの拡張（ランク上げ）チケットかどうか</summary>
    public static bool IsOpenEquipSlotItemId(int i_itemId) {
        if (i_itemId == AppDefine.ITEM_ID_OPEN_EQUIP_SLOT) {
            return true;
        }
        return false;
    }

    /// <summary>アイテムIDから課金通貨かどうか</summary>
    public static bool IsVirtualMoneyItemId(int i_itemId) {
        if (i_itemId == AppDefine.ITEM_ID_VIRTUAL_MONEY) {
            return true;
        }
        return false;
    }

    /// <summary>アイテム購入時の値段計算</summary>
    public static int CalcItemBuyPrice(int i_itemId, int i_basePrice) {
        // Non-rune items keep the base price. For runes the markup grows with the held count once
        // that count exceeds 50.
        int price = i_basePrice;
        if (AppUtil.IsRuneFromItemId(i_itemId)) {
            UserData userData = ga.SingletonMono<GameManager>.instance.UserData;
            int playerRuneColor = AppUtil.GetRuneItemIdFromRuneColor(i_itemId) - 1;
            int itemNum = userData.RuneDataArray[playerRuneColor].ItemInfo.HaveNum;
            float rune_profit = 0f;
            if (itemNum > 50) {
                // The markup fraction is the held count divided by 500. Example: 120 held gives
                // 0.24, so a base price of 100 adds 24 (24 + 0.5 truncated) for a total of 124. At
                // 50 or fewer held, no markup applies.
                rune_profit = (itemNum / 50.0f) / 10.0f;
            }
            // Adding 0.5 before the int cast rounds half up for the non-negative values produced
            // here.
            int rune_price = (int)(i_basePrice * rune_profit + 0.5f);
            price = i_basePrice + rune_price;
        }
        return price;
    }

    /// <summary>
    /// 時刻（Seconds）
    /// </summary>
    public static Int64 GetNowSystemTime() {
        // Seconds since DateTime.MinValue in local time, truncated. The result is only comparable
        // with other values built the same way.
        long ticks = System.DateTime.Now.Ticks;
        return (Int64)System.TimeSpan.FromTicks(ticks).TotalSeconds;
    }

    /// <summary>
    /// 時差（Ticks→Seconds）
    /// </summary>
    public static Int64 ConvertSecondFromTicks(long i_ticks) {
        return (Int64)System.TimeSpan.FromTicks(i_ticks).TotalSeconds;
    }

    /// <summary>
    /// 日付関連
    /// </summary>
    public static System.DateTime GetDiffTimeInDateTime(Int64 i_time) {
        // Returns the local time i_time seconds ago. When the offset would reach before
        // DateTime.MinValue, the result is clamped to it.
        long ticks = System.TimeSpan.FromSeconds(i_time).Ticks;
        long dateTimeNowTicks = System.DateTime.Now.Ticks - ticks;
        if (dateTimeNowTicks < 0) {
            dateTimeNowTicks = 0;
        }
        System.DateTime dt = new System.DateTime(dateTimeNowTicks);
        return dt;
    }

    /// <summary>
    /// 差分時刻から差分時刻を取得
    /// </summary>
    /// <param name="i_time">差分時刻</param>
    /// <param name="i_nowTime">現時刻</param>
    /// <returns>差分時刻（Seconds）</returns>
    public static Int64 GetDiffTimeInSystemTime(Int64 i_time, Int64 i_nowTime) {
        // Elapsed seconds from i_time to i_nowTime, clamped at zero. Example: 100 and 160 give 60,
        // while 200 and 160 give 0.
        Int64 nowTicks = System.TimeSpan.FromSeconds(i_nowTime).Ticks;
        Int64 ticks = System.TimeSpan.FromSeconds(i_time).Ticks;
        Int64 diffTicks = nowTicks - ticks;
        if (diffTicks < 0) {
            diffTicks = 0;
        }
        double times = System.TimeSpan.FromTicks(diffTicks).TotalSeconds;
        return (Int64)times;
    }

    /// <summary>
    /// 目標時刻と開始時刻の残時刻を取得
    /// </summary>
    /// <param name="i_targetTime">目標時刻</param>
    /// <param name="i_startTime">開始時刻</param>
    /// <param name="i_nowTime">現時刻</param>
    /// <returns>目標時刻と現時刻の差分TimeSpan　目標時刻を過ぎている場合は0</returns>
    public static TimeSpan GetTimeLeftInDateTime(Int64 i_targetTime, Int64 i_startTime, Int64 i_nowTime) {
        // i_targetTime is treated as a duration counted from i_startTime. Example: target 300,
        // start 1000 and now 1100 give 100 seconds elapsed and 200 left. Once 300 or more seconds
        // have elapsed, the result is zero.
        Int64 diffTime = GetDiffTimeInSystemTime(i_startTime, i_nowTime);
        // 目標時刻を過ぎている場合は０を入れる
        double times = 0;
        if (i_targetTime > diffTime) {
            times = i_targetTime - diffTime;
        }
        System.TimeSpan times2 = System.TimeSpan.FromSeconds(times);
        return times2;
    }

    /// <summary>
    /// 時刻のテキスト
    /// </summary>
    public static string GetTimeText(Int64 i_time, bool i_bLowCut = false) {
        System.TimeSpan ts = System.TimeSpan.FromSeconds((double)i_time);
        return GetTimeText(ts, i_bLowCut);
    }

    /// <summary>
    /// Shows the largest non-zero unit and, unless i_bLowCut is set, the next smaller unit even
    /// when it is zero. Example: 90061 seconds (1 day, 1 hour, 1 minute, 1 second) gives day plus
    /// hour text, or day text only with i_bLowCut. A zero span yields the seconds text with 0.
    /// </summary>
    public static string GetTimeText(TimeSpan i_ts, bool i_bLowCut = false) {
        string times = string.Empty;
        var tdm = ga.SingletonMono<TextDataManager>.instance;
        if (i_ts.Days > 0) {
            times = string.Format(tdm.GetTextData("c_0200").m_text, i_ts.Days);
            if (!i_bLowCut) {
                times += string.Format(tdm.GetTextData("c_0201").m_text, i_ts.Hours);
            }
        } else if (i_ts.Hours > 0) {
            times = string.Format(tdm.GetTextData("c_0201").m_text, i_ts.Hours);
            if (!i_bLowCut) {
                times += string.Format(tdm.GetTextData("c_0202").m_text, i_ts.Minutes);
            }
        } else if (i_ts.Minutes > 0) {
            times = string.Format(tdm.GetTextData("c_0202").m_text, i_ts.Minutes);
            if (!i_bLowCut) {
                times += string.Format(tdm.GetTextData("c_0203").m_text, i_ts.Seconds);
            }
        } else {
            times = string.Format(tdm.GetTextData("c_0203").m_text, i_ts.Seconds);
        }
        return times;
    }

    /// <summary>
    /// アイテムのID素順ソート
    /// </summary>
    public static void SortItemId(List<UserData.ItemInfo> i_itemInfoList) {
        // Sorts ascending by Id. List.Sort is not stable, so items with equal Id may change their
        // relative order.
        i_itemInfoList.Sort(delegate(UserData.ItemInfo a, UserData.ItemInfo b) {
                return a.Id - b.Id;
        });
    }

    public static int GetSellPrice(int i_price, int i_num) {
        // Halves the unit price and truncates before multiplying. Example: price 101 and count 3
        // give 50 * 3 = 150.
        return (int)(i_price * 0.5f) * i_num;
    }

    /// <summary>
    /// タイプ別名前－属性
    /// </summary>
    public static string GetStringElementNameFromElementId(int i_elementId) {
        // Text keys are built from the id minus one, so ids 1 to 10 map to c_0000 to c_0009.
        return ga.SingletonMono<TextDataManager>.instance.GetTextData(string.Format("c_000{0}", i_elementId - 1)).m_text;
    }

    /// <summary>
    /// タイプ別名前－異常
    /// </summary>
    public static string GetStringAbnormalNameFromAbnormalId(int i_abnormalId) {
        // Same scheme with the c_010 prefix: ids 1 to 10 map to c_0100 to c_0109.
        return ga.SingletonMono<TextDataManager>.instance.GetTextData(string.Format("c_010{0}", i_abnormalId - 1)).m_text;
    }

    /// <summary>
    /// セーブするフォルダを取得
    /// </summary>
    /// <param name="i_useWWW">WWWを使用するもはtrue</param>
	public static string GetPathSaveDataFolder(bool i_useWWW = false) {
		string path = string.Empty;
        if (i_useWWW) {
		    path += "file://";
		}
        path += Application.persistentDataPath + "/";

		return path;
	}


    /// <summary>
    /// アセットバンドルを保存するフォルダを取得
    /// </summary>
    /// <param name="i_useWWW">WWWを使用するときはtrue</param>
    public static string GetPathAssetBundleFolder(bool i_useWWW = false) {
		return GetPathSaveDataFolder(i_useWWW) + "AssetBundle/";
	}

    /// <summary>
    /// BaseURL取得
    /// </summary>
    /// <param name="i_endPoint">endpoint</param>
    public static string GetBaseUrl(string i_endPoint = "", string i_port = "") {
		// Host part of every URL built by these helpers.
		string url = "game-server.example";
	    string path = "http://" + url;
		if (i_port != string.Empty) {
            path = path + ":" + i_port;
		}
        path += "/";
        if (i_endPoint != string.Empty) {
            path += i_endPoint;
        }
        return path;
    }

    /// <summary>
    /// WebView URL取得
    /// </summary>
    public static string GetPathWebView(string i_endPoint = "") {
        return GetBaseUrl(i_endPoint);
    }

    /// <summary>
    /// アセットバンドル ダウンロードURL取得（http）
    /// </summary>
    public static string GetPathAssetBundleDownload(string i_endPoint = "") {
        // Asset bundle downloads use their own port from AppDefine, unlike GetPathWebView, which
        // passes no port.
        var port = AppDefine.PORT_NO_ASSET_BUNDLE;
        return GetBaseUrl(i_endPoint, port);
    }

    /// <summary>
    /// シリアルコード URL取得（http）
    /// </summary>
    public static string GetPathSerialCode(string i_endPoint = "") {
        return GetBaseUrl(i_endPoint, AppDefine.PORT_NO_SERIAL_CODE);
    }
}
