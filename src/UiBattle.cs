/*
 * Drives the battle screen's widget tree: the player's rune buttons, the enemy's weak-point frames
 * and portrait, the fever button, and the hit/graze, attack and result effects. SetupRoot must run
 * first, because every later lookup starts from the root it caches and hides. SetupUiBattle then
 * binds the enemy and battle data and lays out the decks and portrait. InitializeUiBattle prepares
 * the effect objects that the start, select, result and IsPlaying/StopBattleAnim methods use.
 * Child objects are found by path once and cached in fields, so later battles reuse them. Most
 * public methods are thin wrappers that play or stop Animation clips, toggle objects, or return
 * the cached objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UiBattle : BaseMonoBehaviour
{
    private EnemyData m_enemy;
    private BattleDataManager m_battleDataManager;
    private GameObject m_uiBattleRootObj;
    private GameObject m_uiBattleButtonObj;
    private GameObject m_enemyRootObj;
    private GameObject m_effectRootObj;
    private GameObject m_enemyObj;
    private GameObject m_enemyAtlasObj;
    private GameObject m_enemyInfomationObj;
    private GameObject m_enemyAttackNameObj;
    private GameObject m_enemyDeckRootObj;
    private GameObject m_playerDeckRootObj;
    private GameObject[] m_runeButtonObjList;
    private GameObject[] m_enemyDeckButtonObjList;
    private GameObject[] m_runeTargetObjList;
    private GameObject m_feverButtonObj;
    private GameObject m_feverButtonLightObj;

    /// <summary>
    /// Four slots, mirrored about x = 0, with the inner pair 58 units lower than the outer pair.
    /// SetupUIEnemyDeck uses this table for two weak points (inner pair) and for four or more (all
    /// slots).
    /// </summary>
    private Vector2[] ENEMY_DECK_TARGET_POSITION_EVEN = new Vector2[]
    {
        new Vector2(-160, 500),
        new Vector2(-60,  442),
        new Vector2(60,   442),
        new Vector2(160,  500),
    };

    /// <summary>
    /// Three slots: two outer ones and a lower centre one. Used for one weak point (centre only)
    /// and for three (all slots).
    /// </summary>
    private Vector2[] ENEMY_DECK_TARGET_POSITION_ODD = new Vector2[]
    {
        new Vector2(-160, 500),
        new Vector2(0,    442),
        new Vector2(160,  500),
    };

    /// <summary>
    /// Each element position sits 16 units above the matching target position (516 vs 500, 458 vs
    /// 442), so a captured rune icon is drawn slightly above its frame.
    /// </summary>
    private Vector2[] ENEMY_DECK_ELEMENT_POSITION_EVEN = new Vector2[]
    {
        new Vector2(-160, 516),
        new Vector2(-60,  458),
        new Vector2(60,   458),
        new Vector2(160,  516),
    };

    private Vector2[] ENEMY_DECK_ELEMENT_POSITION_ODD = new Vector2[]
    {
        new Vector2(-160, 516),
        new Vector2(0,    458),
        new Vector2(160,  516),
    };

    /// <summary>
    /// Cached button components that share indices with m_runeButtonObjList and
    /// m_enemyDeckButtonObjList respectively.
    /// </summary>
    private CommonButton[] m_playerDeckButtonList;
    private CommonButton[] m_enemyDeckButtonList;
    private CommonButton m_feverButton;

    private ObjectSlide m_slidePlayerDeck;
    private UILabel m_enemyAttackNameLabel;

    private UILabel m_enemyNameLabel;

    private GameObject m_battleStartObj;
    private GameObject m_selectRuneObj;
    private GameObject m_resultWinObj;
    private GameObject m_resultLoseObj;
    private GameObject m_hitAndGrazeObj;
    private GameObject m_attackRootObj;
    private GameObject m_damageRootObj;

    private UiBattleHistory m_uiBattleHistory;
    private UiHpGauge m_enemyHpGauge;

    private EffectAttackEnemy m_efAttackEnemy;
    private EffectAttackPlayer m_efAttackPlayer;

    private EffectEmitterController2D m_emitterWin;
    private EffectEmitterController2D m_emitterLose;

    private GameObject m_fadeObj;
    private FadeAnim m_fadeAnim;

    /// <summary>
    /// Set back to true by the public SetupUiBattle and cleared by the first SetFeverButton(true),
    /// so the sound can play again in the next battle.
    /// </summary>
    private bool m_bFeverSe; // フィーバーを押せる判定SEを鳴らすためのフラグ. バトル中1回のみ

    /// <summary>
    /// Caches the battle panel and its three sub-panels under the given UI root and hides them all.
    /// </summary>
    public void SetupRoot(GameObject i_uiRoot)
    {
        // Once the root is cached, later calls return here even if given a different root.
        if (m_uiBattleRootObj != null)
        {
            // Setupは1回だけ行う
            return;
        }

        m_uiBattleRootObj = i_uiRoot.transform.FindChild("panel/Battle").gameObject;
        m_uiBattleRootObj.SetActive(false);

        m_uiBattleButtonObj = m_uiBattleRootObj.transform.FindChild("Parts/Button").gameObject;
        m_uiBattleButtonObj.SetActive(false);

        m_enemyRootObj = m_uiBattleRootObj.transform.FindChild("Monster").gameObject;
        m_enemyRootObj.SetActive(false);

        m_effectRootObj = m_uiBattleRootObj.transform.FindChild("Anm").gameObject;
        m_effectRootObj.SetActive(false);
    }

    /// <summary>
    /// Must be called after SetupRoot, since the path is resolved from m_uiBattleRootObj; alpha 0
    /// leaves the black panel fully transparent until FadeAnim changes it.
    /// </summary>
    public void SetupFadePanel()
    {
        m_fadeObj = m_uiBattleRootObj.transform.FindChild("Parts/PanelRoot/Black").gameObject;
        m_fadeObj.GetComponent<UIWidget>().alpha = 0f;
        m_fadeAnim = m_fadeObj.GetComponent<FadeAnim>();
    }

    public FadeAnim GetFadeAnim()
    {
        return m_fadeAnim;
    }

    /// <summary>
    /// Stores the enemy and battle data that the layout and load methods read, then builds the UI
    /// for a new battle.
    /// </summary>
    public void SetupUiBattle(
        EnemyData      i_enemyData,
        BattleDataManager i_battleDataManager
    )
    {
        m_enemy = i_enemyData;
        m_battleDataManager = i_battleDataManager;

        // Re-armed per battle so the first appearance of the fever button in this battle plays its
        // sound.
        m_bFeverSe = true;
        SetupUiBattle();
    }

    /// <summary>
    /// SetupUIEnemyDeck reads m_battleDataManager.WeakPointNum and SetupUIEnemy reads m_enemy, so
    /// this must only run after both fields are assigned.
    /// </summary>
    private void SetupUiBattle()
    {
        SetupUIPlayerDeck();
        SetupUIEnemyDeck();
        SetupUIEnemy();

        // The history component lives on the "DungeonMain" object and is looked up and Setup only
        // once; later battles just reopen it.
        if (m_uiBattleHistory == null)
        {
            m_uiBattleHistory = GameObject.Find("DungeonMain").GetComponent<UiBattleHistory>();
            m_uiBattleHistory.Setup();
        }
        m_uiBattleHistory.Open(true, true);
        m_uiBattleHistory.SetValidScroll(true);
    }

    /// <summary>
    /// Must run after SetupUiBattle: it reads m_battleDataManager and m_uiBattleHistory from the
    /// fields, not from its parameters, and needs the enemy deck arrays built.
    /// </summary>
    public void SetupUiBattleLoad(
        EnemyData      i_enemyData,
        BattleDataManager i_battleDataManager)
    {
        // 前回中断時の状態を再現する

        var enemyButtonObjList = GetEnemyDeckButtonObjList();
        List<int> enemyRuneElementList = m_battleDataManager.GetUserDeck();

        int count = 0;
        count = enemyRuneElementList.Count;
        var temp = String.Empty;
        // Each rune already in the user deck fills the enemy-deck slot of the same index: its
        // target animation stops and its button shows the element's sprite. Indices must stay
        // below MONSTER_RUNE_FRAME_NUM, or the array access throws.
        for (int i = 0; i < count; i++)
        {
            StopAnimTargetRuneFrame(i);
            enemyButtonObjList[i].SetActive(true);

            temp = DungeonUtil.GetBattleRuneSpriteName(enemyRuneElementList[i]);
            AppUtil.ChangeSpriteUIButton(enemyButtonObjList[i], temp, null, null, null);
        }

        // 捕縛数のほうが多いなら、モンスターのデッキに全員表示した後、新たに弱点属性を捕縛していることになる。
        if (m_battleDataManager.WeakPointNum > count)
        {
            // 弱点を表示しておく
            PlayAnimTargetRuneFrame(count);
        }

        // Entries are replayed in stored order, so the history panel shows them in the same
        // sequence as before the interruption.
        count = m_battleDataManager.History.Count;
        BattleHistory bh = null;
        for (int i = 0; i < count; i++)
        {
            bh = m_battleDataManager.History[i];
            m_uiBattleHistory.AddHistory(bh);
        }
    }

    /// <summary>
    /// Shows the button panel, caches the player's rune buttons on first use, and hides the fever
    /// button and its light.
    /// </summary>
    private void SetupUIPlayerDeck()
    {
        m_uiBattleButtonObj.SetActive(true);

        if (m_runeButtonObjList == null)
        {
            m_playerDeckRootObj = m_uiBattleButtonObj.transform.FindChild("PlayerDeck").gameObject;

            m_runeButtonObjList = new GameObject[AppDefine.RUNE_COLOR_NUM];
            m_playerDeckButtonList = new CommonButton[AppDefine.RUNE_COLOR_NUM];
            for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++)
            {
                // The D2 format pads to two digits, so index 3 looks up the child "Rune03".
                m_runeButtonObjList[i] = m_playerDeckRootObj.transform.FindChild(string.Format("Rune{0:D2}", i)).gameObject;
                m_playerDeckButtonList[i] = m_runeButtonObjList[i].GetComponent<CommonButton>();
            }

            m_slidePlayerDeck = m_playerDeckRootObj.transform.GetComponent<ObjectSlide>();
        }

        if (m_feverButtonObj == null)
        {
            m_feverButtonObj = m_uiBattleButtonObj.transform.FindChild("FeverBtn").gameObject;
            m_feverButton = m_feverButtonObj.GetComponent<CommonButton>();
            m_feverButtonLightObj = m_feverButtonObj.transform.FindChild("FeverLight").gameObject;
        }

        // Both start hidden every battle; SetFeverButton is what shows them again.
        m_feverButtonLightObj.SetActive(/* フィーバー光 */false);
        // フィーバーボタンは使わなかったら消しておいてよし。戻す処理を入れているので。
        m_feverButtonObj.SetActive(/* フィーバー */false);
    }

    /// <summary>
    /// Caches the enemy-deck slots on first use and places the weak-point frames and element
    /// buttons for the current WeakPointNum.
    /// </summary>
    private void SetupUIEnemyDeck()
    {
        m_uiBattleButtonObj.SetActive(true);

        if (m_enemyDeckRootObj == null)
        {
            m_enemyDeckRootObj = m_uiBattleButtonObj.transform.FindChild("MonsterDeck").gameObject;
        }

        m_enemyDeckRootObj.SetActive(true);

        int rune_frame_num = AppDefine.MONSTER_RUNE_FRAME_NUM;
        if (m_enemyDeckButtonObjList == null)
        {
            m_enemyDeckButtonObjList = new GameObject[rune_frame_num];
            m_enemyDeckButtonList = new CommonButton[rune_frame_num];
            for (int i = 0; i < rune_frame_num; i++)
            {
                m_enemyDeckButtonObjList[i] = m_enemyDeckRootObj.transform.FindChild(string.Format("RuneSmall{0:D2}", i)).gameObject;
                m_enemyDeckButtonList[i] = m_enemyDeckButtonObjList[i].GetComponent<CommonButton>();
            }
        }

        if (m_runeTargetObjList == null)
        {
            m_runeTargetObjList = new GameObject[rune_frame_num];
            for (int i = 0; i < rune_frame_num; i++)
            {
                m_runeTargetObjList[i] = m_enemyDeckRootObj.transform.FindChild(string.Format("RuneTarget{0:D2}", i)).gameObject;
            }
        }

        // Slots 0–3 are forced active before layout, because the position tables have four
        // entries. MONSTER_RUNE_FRAME_NUM must be at least 4, or this loop throws.
        for (int i = 0; i < 4; i++)
        {
            m_enemyDeckButtonObjList[i].SetActive(true);
            m_runeTargetObjList[i].SetActive(true);
        }

        // Layout by count: 1 uses the centre slot (0, 442); 2 uses the inner pair (±60, 442); 3
        // uses all odd slots; any other value, 0 included, uses all four even slots.
        int weakPoint = m_battleDataManager.WeakPointNum;
        if (weakPoint == 1)
        {
            m_runeTargetObjList[0].transform.localPosition = ENEMY_DECK_TARGET_POSITION_ODD[1];
            m_enemyDeckButtonObjList[0].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_ODD[1];
        }
        else if (weakPoint == 2)
        {

            m_runeTargetObjList[0].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[1];
            m_runeTargetObjList[1].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[2];
            m_enemyDeckButtonObjList[0].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[1];
            m_enemyDeckButtonObjList[1].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[2];
        }
        else if (weakPoint == 3)
        {
            m_runeTargetObjList[0].transform.localPosition = ENEMY_DECK_TARGET_POSITION_ODD[0];
            m_runeTargetObjList[1].transform.localPosition = ENEMY_DECK_TARGET_POSITION_ODD[1];
            m_runeTargetObjList[2].transform.localPosition = ENEMY_DECK_TARGET_POSITION_ODD[2];
            m_enemyDeckButtonObjList[0].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_ODD[0];
            m_enemyDeckButtonObjList[1].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_ODD[1];
            m_enemyDeckButtonObjList[2].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_ODD[2];
        }
        else
        {
            m_runeTargetObjList[0].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[0];
            m_runeTargetObjList[1].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[1];
            m_runeTargetObjList[2].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[2];
            m_runeTargetObjList[3].transform.localPosition = ENEMY_DECK_TARGET_POSITION_EVEN[3];
            m_enemyDeckButtonObjList[0].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[0];
            m_enemyDeckButtonObjList[1].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[1];
            m_enemyDeckButtonObjList[2].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[2];
            m_enemyDeckButtonObjList[3].transform.localPosition = ENEMY_DECK_ELEMENT_POSITION_EVEN[3];
        }

        // Every element button starts hidden; SetupUiBattleLoad and other callers show one per
        // captured rune.
        for (int i = 0; i < AppDefine.MONSTER_RUNE_FRAME_NUM; i++)
        {
            m_enemyDeckButtonObjList[i].SetActive(false);
        }

        // Frames at or beyond the weak-point count are hidden. For example, WeakPointNum 3 keeps
        // frames 0–2 and hides 3 onward, while 0 hides them all.
        for (int i = weakPoint; i < AppDefine.MONSTER_RUNE_FRAME_NUM; i++)
        {
            m_runeTargetObjList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows the enemy panel, starts loading the monster's art, and fills in its name, HP gauge and
    /// display transform for this battle.
    /// </summary>
    private void SetupUIEnemy()
    {
        m_enemyRootObj.SetActive(true);

        if (m_enemyObj == null)
        {
            m_enemyObj = m_enemyRootObj.transform.FindChild("MonsterNull/MonsterPicture").gameObject;
        }

        m_enemyObj.SetActive(true);

        int monsterId = m_enemy.BaseParam.m_id;
        // The download and the atlas swap run as two coroutines started together;
        // ChangeAtlasForEnemy polls the manager until the download has produced an asset.
        StartCoroutine(ga.SingletonMono<AssetBundleManager>.instance.DownloadAndLoadAssetForMonster(monsterId));
        StartCoroutine(ChangeAtlasForEnemy());

        if ( m_enemyAttackNameObj == null )
        {
            m_enemyAttackNameObj = m_enemyRootObj.transform.FindChild( "EnemyAttack" ).gameObject;
        }
        // The attack name label starts hidden each battle and is shown through
        // SetVisibleEnemyAttackName.
        m_enemyAttackNameObj.SetActive( false );
        if ( m_enemyAttackNameLabel == null )
        {
            m_enemyAttackNameLabel = m_enemyAttackNameObj.transform.FindChild( "AttackName" ).gameObject.GetComponent<UILabel>();
        }

        if (m_enemyInfomationObj == null)
        {
            m_enemyInfomationObj = m_enemyRootObj.transform.FindChild("EnemyHp").gameObject;
        }

        m_enemyInfomationObj.SetActive(true);

        GameObject enemyNameObj = m_enemyInfomationObj.transform.FindChild("EnemyName").gameObject;
        if (enemyNameObj != null)
        {
            m_enemyNameLabel = enemyNameObj.transform.GetComponent<UILabel>();
            m_enemyNameLabel.text = m_enemy.BaseParam.m_name;
        }
        if (m_enemyHpGauge == null)
        {
            // Like the history panel, the gauge is found on "DungeonMain" and Setup once, then
            // only given new values each battle.
            m_enemyHpGauge = GameObject.Find("DungeonMain").GetComponent<UiHpGauge>();
            m_enemyHpGauge.Setup();
        }
        // Sets the gauge to the enemy's current HP against its maximum, so a loaded battle resumes
        // at the saved HP.
        m_enemyHpGauge.Set(m_enemy.HP, m_enemy.BaseParam.m_hpMax);

        // When no display data exists for this monster, the sprite keeps the pivot, position,
        // scale and animation state left from the previous enemy.
        var data = ga.SingletonMono<MonsterDataManager>.instance.GetMonsterDisplayData(monsterId);
        if (data != null)
        {
            UISprite m_enemySprite = m_enemyObj.transform.GetComponent<UISprite>();
            // A pivot id of 0 anchors the sprite at its centre; any other id anchors it at the
            // bottom.
            m_enemySprite.pivot = (data.m_pivotId == 0) ? UIWidget.Pivot.Center : UIWidget.Pivot.Bottom;
            m_enemyObj.transform.localPosition = new Vector3((float)data.m_positionX, (float)data.m_positionY);
            m_enemyObj.transform.localScale = new Vector3(data.m_scale, data.m_scale);
            var monsterAnimation = m_enemyObj.transform.GetComponent<MonsterAnimation>();
            // The animation is stopped and reinitialized before the new data is applied, so no
            // state from the previous monster carries into this one.
            monsterAnimation.Stop();
            monsterAnimation.Initialize();
            monsterAnimation.Setup(data);
            monsterAnimation.Play();
            monsterAnimation.enabled = true;
        }

    }

    /// <summary>
    /// Waits one frame at a time, first for the monster's asset bundle to finish and then for its
    /// asset to appear in the pool. It then swaps the portrait's atlas and selects the sprite named
    /// after the asset.
    /// </summary>
    private IEnumerator ChangeAtlasForEnemy()
    {
        AssetBundleManager abMng = ga.SingletonMono<AssetBundleManager>.instance;
        int enemyId = m_enemy.BaseParam.m_id;

        // There is no timeout: if the bundle never completes, the coroutine keeps polling every
        // frame for as long as it runs.
        while (true)
        {
            var isDone = abMng.IsDoneAssetBundleMonster(enemyId);
            if (isDone == true)
            {
                break;
            }
            yield return 0;
        }

        UnityEngine.Object obj = null;
        while (true)
        {
            obj = abMng.GetAssetFromPoolForMonster(enemyId);
            if (obj != null)
            {
                break;
            }
            yield return 0;
        }

        // The atlas is switched before the sprite name is set, so the name is looked up in the
        // newly loaded atlas.
        AppUtil.ChangeAtlas(m_enemyObj, obj);
        AppUtil.ChangeSprite(m_enemyObj, obj.name);
    }

    /// <summary>
    /// Caches the effect objects on first use and resets them all to hidden, leaving the effect
    /// root active, then hands the attack and damage roots to the two attack-effect helpers.
    /// </summary>
    private void SetupUIEffect()
    {
        m_effectRootObj.SetActive(true);

        if (m_battleStartObj == null)
        {
            m_battleStartObj = m_effectRootObj.transform.FindChild("BattleStart").gameObject;
        }
        m_battleStartObj.SetActive(false);
        if (m_selectRuneObj == null)
        {
            m_selectRuneObj = m_effectRootObj.transform.FindChild("SelectRune").gameObject;
        }
        m_selectRuneObj.SetActive(false);
        if (m_resultWinObj == null)
        {
            m_resultWinObj = m_effectRootObj.transform.FindChild("Winner").gameObject;
        }
        if (m_emitterWin == null)
        {
            m_emitterWin = m_resultWinObj.transform.FindChild("lightLine/EmitterWin").gameObject.GetComponent<EffectEmitterController2D>();
        }
        m_resultWinObj.SetActive(false);
        if (m_resultLoseObj == null)
        {
            m_resultLoseObj = m_effectRootObj.transform.FindChild("Loser").gameObject;
        }
        if (m_emitterLose == null)
        {
            m_emitterLose = m_resultLoseObj.transform.FindChild("DarkLine/EmitterLose").gameObject.GetComponent<EffectEmitterController2D>();
        }
        m_resultLoseObj.SetActive(false);
        if (m_hitAndGrazeObj == null)
        {
            m_hitAndGrazeObj = m_effectRootObj.transform.FindChild("HitGraze").gameObject;
        }
        m_hitAndGrazeObj.SetActive(false);
        if (m_attackRootObj == null)
        {
            m_attackRootObj = m_effectRootObj.transform.FindChild("Attack").gameObject;
        }
        // Every active child of the attack root is switched off, so no effect from a previous
        // battle stays visible.
        foreach (Transform child in m_attackRootObj.transform)
        {
            if (!child.gameObject.activeSelf)
                continue;

            child.gameObject.SetActive(false);
        }
        if (m_damageRootObj == null)
        {
            m_damageRootObj = m_effectRootObj.transform.FindChild("Damage").gameObject;
        }
        foreach (Transform child in m_damageRootObj.transform)
        {
            if (!child.gameObject.activeSelf)
                continue;

            child.gameObject.SetActive(false);
        }
        // Each helper is created only once, but its Setup runs on every call with the same roots.
        if (m_efAttackEnemy == null)
        {
            m_efAttackEnemy = new EffectAttackEnemy();
        }
        m_efAttackEnemy.Setup(m_attackRootObj, m_damageRootObj);
        if (m_efAttackPlayer == null)
        {
            m_efAttackPlayer = new EffectAttackPlayer();
        }
        m_efAttackPlayer.Setup(m_attackRootObj, m_damageRootObj);
    }


    /// <summary>
    /// PlayAnimBattleStartIn and PlayAnimBattleStartOut require SetupUIEffect to have cached
    /// m_battleStartObj; both reactivate the object before playing, in case a previous stop hid it.
    /// </summary>
    public void PlayAnimBattleStartIn()
    {
        m_battleStartObj.SetActive(true);
        m_battleStartObj.GetComponent<Animation>().Play("BattleStartIn");
    }

    public void PlayAnimBattleStartOut()
    {
        m_battleStartObj.SetActive(true);
        m_battleStartObj.GetComponent<Animation>().Play("BattleStartOut");
    }

    public void StopAnimBattleStart()
    {
        m_battleStartObj.transform.GetComponent<Animation>().Stop();
        m_battleStartObj.SetActive(false);
    }

    public void PlayAnimSelectRune()
    {
        m_selectRuneObj.SetActive(true);
        m_selectRuneObj.transform.GetComponent<Animation>().Play("SelectRune");
    }

    public void StopAnimSelectRune()
    {
        m_selectRuneObj.transform.GetComponent<Animation>().Stop();
        m_selectRuneObj.SetActive(false);
    }

    /// <summary>
    /// Targets the frame's first child. Resetting the clip time to 0 restarts "TargetWait" from the
    /// beginning even if it is already playing.
    /// </summary>
    public void PlayAnimTargetRuneFrame(int i_index)
    {
        var obj = m_runeTargetObjList[i_index].transform.GetChild(0).gameObject;
        obj.SetActive(true);
        var anim = obj.transform.GetComponent<Animation>();
        anim["TargetWait"].time = 0;
        anim.Play("TargetWait");
    }

    /// <summary>
    /// Stops and hides the same first child that PlayAnimTargetRuneFrame animates, leaving the
    /// frame object itself visible.
    /// </summary>
    public void StopAnimTargetRuneFrame(int i_index)
    {
        var obj = m_runeTargetObjList[i_index].transform.GetChild(0).gameObject;
        obj.transform.GetComponent<Animation>().Stop();
        obj.SetActive(false);
    }

    /// <summary>
    /// Writes the graze and hit counts into their labels, plays the panel animation, and picks a
    /// sound effect from the result.
    /// </summary>
    public void PlayAnimHitAndGraze(BattleHistory i_bh)
    {
        m_hitAndGrazeObj.SetActive(true);
        m_hitAndGrazeObj.transform.FindChild("GrazeNo").transform.GetComponent<UILabel>().text = i_bh.GetGrazeNum.ToString();
        m_hitAndGrazeObj.transform.FindChild("HitNo").transform.GetComponent<UILabel>().text = i_bh.GetHitNum.ToString();
        m_hitAndGrazeObj.GetComponent<Animation>().Play();
        int deckSize = i_bh.GetDeck.Count;
        int grazeNum = i_bh.GetGrazeNum;
        int hitNum = i_bh.GetHitNum;
        string seCode = "se_012";
        // Sound choice: 0 hits and 0 grazes gives se_012; 0 hits and 2 grazes gives se_013; 2 hits
        // with a deck of 4 gives se_014; 4 hits with a deck of 4 gives se_015. If no branch
        // matches, se_012 stays.
        if (hitNum == 0 && grazeNum == 0)
        {
            seCode = "se_012";
        }
        else if (hitNum == 0 && grazeNum > 0)
        {
            seCode = "se_013";
        }
        else if (hitNum > 0 && hitNum != deckSize)
        {
            seCode = "se_014";
        }
        else if (hitNum == deckSize)
        {
            seCode = "se_015";
        }

        SoundUtil.RequestSe(seCode, false);
    }

    public void PlayAnimPlayerAttack(BattleHistory i_bh, int i_damage, EnemyData i_enemyData)
    {
        m_efAttackPlayer.PlayAnim(i_bh, i_damage, i_enemyData);
    }

    public void PlayAnimEnemyAttack(int i_id, int i_damage)
    {
        m_efAttackEnemy.PlayAnim(i_id, i_damage);
    }

    /// <summary>
    /// Halts both attack effects, the hit/graze panel and both result emitters at once. The
    /// emitters get Stop(true) here, whereas the Out result animations pass false.
    /// </summary>
    public void StopBattleAnim()
    {
        m_efAttackPlayer.StopAnim();
        m_efAttackEnemy.StopAnim();
        m_hitAndGrazeObj.transform.GetComponent<Animation>().Stop();
        m_hitAndGrazeObj.SetActive(false);

        m_emitterWin.Stop(true);
        m_emitterLose.Stop(true);
    }

    /// <summary>
    /// Up passes false and Down passes true to ObjectSlide.PlayAnim.
    /// </summary>
    public void PlayAnimSlidePlayerDeckUp()
    {
        m_slidePlayerDeck.PlayAnim(false);
    }

    public void PlayAnimSlidePlayerDeckDown()
    {
        m_slidePlayerDeck.PlayAnim(true);
    }

    public bool IsPlayingSlidePlayerDeck()
    {
        return m_slidePlayerDeck.IsPlaying();
    }

    public void StopAnimSlidePlayerDeck()
    {
        m_slidePlayerDeck.StopAnim();
    }

    public void ResetSlidePlayerDeck()
    {
        m_slidePlayerDeck.Reset();
    }

    public EffectAttackEnemy GetEffectAttackEnemy()
    {
        return m_efAttackEnemy;
    }

    public EffectAttackPlayer GetEffectAttackPlayer()
    {
        return m_efAttackPlayer;
    }

    /// <summary>
    /// Each In animation starts its result emitter and each Out animation stops it, with the result
    /// object reactivated first either way.
    /// </summary>
    public void PlayAnimResultWinIn()
    {
        m_resultWinObj.SetActive(true);
        m_resultWinObj.transform.GetComponent<Animation>().Play("WinnerIn");
        m_emitterWin.Play();
    }

    public void PlayAnimResultWinOut()
    {
        m_resultWinObj.SetActive(true);
        m_resultWinObj.transform.GetComponent<Animation>().Play("WinnerOut");
        m_emitterWin.Stop(false);
    }

    public void PlayAnimResultLoseIn()
    {
        m_resultLoseObj.SetActive(true);
        m_resultLoseObj.transform.GetComponent<Animation>().Play("LoserIn");
        m_emitterLose.Play();
    }

    public void PlayAnimResultLoseOut()
    {
        m_resultLoseObj.SetActive(true);
        m_resultLoseObj.transform.GetComponent<Animation>().Play("LoserOut");
        m_emitterLose.Stop(false);
    }

    /// <summary>
    /// Reports true while any of five effects is running: the hit/graze panel, either result panel,
    /// or either attack effect. The battle start, rune selection and deck slide animations are not
    /// included.
    /// </summary>
    public bool IsPlaying()
    {
        if (m_hitAndGrazeObj.GetComponent<Animation>().isPlaying ||
            m_resultWinObj.transform.GetComponent<Animation>().isPlaying ||
            m_resultLoseObj.transform.GetComponent<Animation>().isPlaying ||
            m_efAttackEnemy.IsPlaying() ||
            m_efAttackPlayer.IsPlaying()
        )
        {
            return true;
        }
        return false;
    }

    public GameObject GetSelectRuneObj()
    {
        return m_selectRuneObj;
    }

    public GameObject GetResultWinObj()
    {
        return m_resultWinObj;
    }

    public GameObject GetResultLoseObj()
    {
        return m_resultLoseObj;
    }

    public GameObject GetEnemyObj()
    {
        return m_enemyObj;
    }

    public GameObject GetEnemyAtlasObj()
    {
        return m_enemyAtlasObj;
    }

    public GameObject GetEnemyInfomationObj()
    {
        return m_enemyInfomationObj;
    }

    public GameObject GetEnemyDeckRootObj()
    {
        return m_enemyDeckRootObj;
    }

    public GameObject GetAttackObj()
    {
        return m_attackRootObj;
    }

    public GameObject[] GetRuneButtonObjList()
    {
        return m_runeButtonObjList;
    }

    public GameObject[] GetEnemyDeckButtonObjList()
    {
        return m_enemyDeckButtonObjList;
    }

    public GameObject GetFeverButtonObj()
    {
        return m_feverButtonObj;
    }

    /// <summary>
    /// Shows or hides the fever button, clears its pressed state, and switches its reaction and
    /// looping light to match.
    /// </summary>
    public void SetFeverButton(bool i_bVisible)
    {
        m_feverButtonObj.SetActive(i_bVisible);
        m_feverButton.ResetState();

        if (i_bVisible)
        {
            // Only the first showing per battle plays se_048, because the flag is cleared here and
            // set again only in SetupUiBattle.
            if (m_bFeverSe == true)
            {
                m_bFeverSe = false;
                SoundUtil.RequestSe("se_048", false);
            }

            m_feverButton.SetValidReaction(true);
            PlayAnimWaitFeverButton();
        }
        else
        {
            m_feverButton.SetValidReaction(false);
            StopAnimFeverButton();
        }
    }

    public CommonButton[] GetPlayerDeckButtonList()
    {
        return m_playerDeckButtonList;
    }

    public CommonButton[] GetEnemyDeckButtonList()
    {
        return m_enemyDeckButtonList;
    }

    // プレイヤーの属性ボタンの有効/無効を切り替える.
    public void EnablePlayerDeckButtonList(bool i_bEnable)
    {
        // Each button's state is cleared before its enabled flag changes, so no press from the
        // previous phase remains visible.
        var list = m_playerDeckButtonList;
        for (int i = 0; i < AppDefine.RUNE_COLOR_NUM; i++)
        {
            list[i].ResetState();
            list[i].SetEnabled(i_bEnable);
        }
    }

    // モンスターのボタンの反応の有効/無効を切り替える.
    public void SetValidReactionEnemyDeckButtonList(bool i_bEnable)
    {
        // Unlike the player deck, only the reaction is switched here, so the enemy buttons stay in
        // their current enabled state.
        var list = m_enemyDeckButtonList;
        for (int i = 0; i < AppDefine.MONSTER_RUNE_FRAME_NUM; i++)
        {
            list[i].ResetState();
            list[i].SetValidReaction(i_bEnable);
        }
    }

    public CommonButton GetFeverButton()
    {
        return m_feverButton;
    }

    /// <summary>
    /// Returns early if "FeverWait" is already playing, so repeated SetFeverButton(true) calls do
    /// not restart the loop. Otherwise it stops any other clip, such as "RuneLight", and loops
    /// "FeverWait" from its start.
    /// </summary>
    private void PlayAnimWaitFeverButton()
    {
        if (m_feverButtonLightObj.GetComponent<Animation>().IsPlaying("FeverWait"))
        {
            return;
        }

        if (m_feverButtonLightObj.GetComponent<Animation>().isPlaying)
        {
            m_feverButtonLightObj.GetComponent<Animation>().Stop();
        }

        m_feverButtonLightObj.SetActive(true);

        // The legacy animation property and GetComponent<Animation>() refer to the same component
        // here; wrap mode Loop keeps the light pulsing until it is stopped.
        m_feverButtonLightObj.animation.wrapMode = WrapMode.Loop;
        m_feverButtonLightObj.animation["FeverWait"].time = 0f;
        m_feverButtonLightObj.GetComponent<Animation>().Play("FeverWait");
    }

    /// <summary>
    /// Plays "RuneLight" once in place of the waiting loop, and disables the button's reaction so
    /// it cannot be pushed again while the light plays. A call made while "RuneLight" is already
    /// playing does nothing.
    /// </summary>
    public void PlayAnimPushFeverButton()
    {
        if (m_feverButtonLightObj.GetComponent<Animation>().IsPlaying("RuneLight"))
        {
            return;
        }

        if (m_feverButtonLightObj.GetComponent<Animation>().isPlaying)
        {
            m_feverButtonLightObj.GetComponent<Animation>().Stop();
        }

        m_feverButton.SetValidReaction(false);
        m_feverButtonLightObj.SetActive(true);

        m_feverButtonLightObj.animation.wrapMode = WrapMode.Default;
        m_feverButtonLightObj.animation["RuneLight"].time = 0f;
        m_feverButtonLightObj.GetComponent<Animation>().Play("RuneLight");

    }

    /// <summary>
    /// Stops whichever light clip is running and hides the light; the button object itself stays
    /// visible.
    /// </summary>
    public void StopAnimFeverButton()
    {
        if (m_feverButtonLightObj.GetComponent<Animation>().isPlaying)
        {
            m_feverButtonLightObj.GetComponent<Animation>().Stop();
        }

        m_feverButtonLightObj.SetActive(false);
    }

    public UiBattleHistory GetUiBattleHistory()
    {
        return m_uiBattleHistory;
    }

    public UiHpGauge GetEnemyHpGauge()
    {
        return m_enemyHpGauge;
    }


    public string GetEnemyNameText()
    {
        return m_enemyNameLabel.text;
    }

    public void SetEnemyAttackName( string i_string )
    {
        m_enemyAttackNameLabel.text = i_string;
    }

    public void SetVisibleEnemyAttackName( bool i_flag )
    {
        m_enemyAttackNameObj.SetActive( i_flag );
    }


    /// <summary>
    /// Does nothing before SetupRoot has cached the root.
    /// </summary>
    public void SetVisibleUiBattleRoot(bool i_bVisible)
    {
        if (m_uiBattleRootObj == null)
        {
            return;
        }
        m_uiBattleRootObj.SetActive(i_bVisible);
    }

    /// <summary>
    /// Hides the button and enemy panels. SetupUIEffect then reactivates the effect root with every
    /// child hidden, so only the effect panel is left active.
    /// </summary>
    public void InitializeUiBattle()
    {
        m_uiBattleButtonObj.SetActive(false);
        m_enemyRootObj.SetActive(false);
        m_effectRootObj.SetActive(false);
        SetupUIEffect();
    }
}
