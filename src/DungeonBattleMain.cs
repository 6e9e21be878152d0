/*
 * Runs a turn-based rune battle inside a dungeon as a per-frame state machine. Host code calls
 * Setup once, then one of two BattleStart overloads: one for a fresh encounter, one that rebuilds
 * a battle from save data through Load. The current state lives on the battle data manager, so it
 * is stored there and not here. Each frame _Update uses that state to index a table of update
 * methods. The player, abnormal and enemy turns each run a second, swappable delegate for their
 * sub-steps. Result, continue, floor-turn and go-home states end in BATTLE_END, which IsEndBattle
 * reports, or in a scene change back home.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonBattleMain : BaseMonoBehaviour
{
	/// <summary>
	/// Values double as indices into m_update and are stored as ints on the battle data manager, so
	/// the order of members must match the order of the table built in _Start.
	/// </summary>
	private enum eBattleState
	{
		NONE = 0,
		BATTLE_FADE_OUT,
		BATTLE_SETUP,
		BATTLE_DATA_LOAD_WAIT,
		BATTLE_FADE_IN,
		PLAYER_TURN,
		ABNORMAL_TURN,
		ENEMY_TURN,
		RESULT_IN,
		RESULT_OUT,
		RESULT_ITEM_DROP,
		RESULT_BATTLE_TURN,
		RESULT_HP_ALERT,
		RESULT_TIME_ALERT,
		CONTINUE_SETUP,
		CONTINUE_CONFIRM,
		CONTINUE_RESULT,
		GO_HOME,
		BATTLE_END,
		FLOOR_TURN,
		WAIT_CHANGE_SCENE
	}

	/// <summary>
	/// Marks whether the current turn's action has been applied yet; on resume, ACTION_AFTER
	/// (stored as 2) tells SetStateFromLoadBattleState to skip straight past the action instead of
	/// repeating it.
	/// </summary>
	private enum eStep
	{
		NONE = 0,
		ACTION_BEFORE,
		ACTION_AFTER
	}

	private delegate void UpdateFunc();

	/// <summary>
	/// State read back from save data by Load; only SetStateFromLoadBattleState consults it to
	/// choose where a resumed battle picks up.
	/// </summary>
	private eBattleState m_loadBattleState;

	private BattleDataManager m_battleDataManager;

	private EnemyData m_enemy;

	private UiBattle m_uiBattle;

	private AbnormalManager m_abnormalManager;

	private DungeonContinue m_dungeonContinue;

	private DungeonMenu m_dungeonMenu;

	private DungeonResult m_dungeonResult;

	private UiDungeon m_uiDungeon;

	private DungeonFloorTurn m_dungeonFloorTurn;

	/// <summary>
	/// Enemy HP before the player's hit, kept so the HP gauge can animate from the old value to the
	/// new one after the damage has already been applied.
	/// </summary>
	private int m_enemyHpPrev;

	/// <summary>
	/// Rune colour chosen on the player deck, 1-based (button index + 1); kept across frames so the
	/// rune-supply dialog knows which colour to add.
	/// </summary>
	private int m_selectRuneIndex;

	/// <summary>
	/// Seconds accumulated from Time.deltaTime; each waiting step resets it to zero before the next
	/// pause starts counting.
	/// </summary>
	private float m_turnIntervalTime;

	/// <summary>
	/// Attacks the enemy still has to make this turn; a value of zero or less makes
	/// UpdateEnemyTurnInit start a fresh count.
	/// </summary>
	private int m_enemyAttackNum;

	/// <summary>
	/// True when the last enemy attack inflicted an abnormal state, which routes the turn through
	/// the abnormal effect steps.
	/// </summary>
	private bool m_bAbnormal;

	/// <summary>
	/// Set when the battle ended by reaching the turn limit; the result steps use it to skip the
	/// tap wait and to show the turn-limit dialog instead of the drop dialog.
	/// </summary>
	private bool m_bBattleTurnLimit;

	private MonsterActionData.Param m_enemyAction;

	private int m_damage;

	/// <summary>
	/// True only for battles started from save data; UpdateBattleDataLoadWait uses it to choose
	/// between resuming and playing the intro animation.
	/// </summary>
	private bool m_bUseSaveData;

	/// <summary>
	/// One handler per eBattleState value, indexed by the stored state.
	/// </summary>
	private UpdateFunc[] m_update;

	/// <summary>
	/// Sub-step delegates for the player, enemy and abnormal turns; each step assigns the next one,
	/// and the turn's main handler calls whichever is current every frame.
	/// </summary>
	private UpdateFunc m_updatePlayer;

	private UpdateFunc m_updateEnemy;

	private UpdateFunc m_updateAbnormal;

	protected override void _Start()
	{
		if (m_update == null)
		{
			// The entries must stay in eBattleState order (21 values, NONE to WAIT_CHANGE_SCENE);
			// a mismatch would dispatch the wrong handler.
			m_update = new UpdateFunc[21]
			{
				UpdateNone, UpdateBattleFadeOut, UpdateBattleSetup, UpdateBattleDataLoadWait, UpdateBattleFadeIn, UpdatePlayerTurn, UpdateAbnormalTurn, UpdateEnemyTurn, UpdateBattleResultIn, UpdateBattleResultOut,
				UpdateBattleResultItemDrop, UpdateBattleResultBattleTurn, UpdateBattleResultHpAlert, UpdateBattleResultTimeAlert, UpdateContinueSetup, UpdateContinueConfirm, UpdateContinueResult, UpdateGoHome, UpdateBattleEnd, UpdateFloorTurn,
				UpdateWaitChangeScene
			};
		}
	}

	/// <summary>
	/// State, step and Param1 are written to the battle data manager rather than to fields here;
	/// the null check turns calls made before Setup into no-ops.
	/// </summary>
	private void SetBattleState(eBattleState i_state)
	{
		if (!(m_battleDataManager == null))
		{
			m_battleDataManager.State = (int)i_state;
		}
	}

	private void SetBattleStep(eStep i_step)
	{
		if (!(m_battleDataManager == null))
		{
			m_battleDataManager.Step = (int)i_step;
		}
	}

	private void SetBattleParam1(int i_param1)
	{
		if (!(m_battleDataManager == null))
		{
			m_battleDataManager.Param1 = i_param1;
		}
	}

	/// <summary>
	/// Must run before any BattleStart or Load, because those use the data manager, UI and menu
	/// references assigned here. The data manager and UiBattle are created or looked up only once,
	/// while the per-battle values below are reset on every call.
	/// </summary>
	public void Setup(GameObject i_uiRoot, UiDungeon i_uiDungeon, DungeonContinue i_continue, DungeonMenu i_menu, DungeonResult i_result, DungeonFloorTurn i_floorTurn)
	{
		m_abnormalManager = DungeonUtil.GetAbnormalManager();
		m_uiDungeon = i_uiDungeon;
		m_dungeonContinue = i_continue;
		m_dungeonMenu = i_menu;
		m_dungeonResult = i_result;
		m_dungeonFloorTurn = i_floorTurn;
		if (m_battleDataManager == null)
		{
			m_battleDataManager = new BattleDataManager();
			m_battleDataManager.Setup();
		}
		if (m_uiBattle == null)
		{
			// UiBattle is found on the scene object named "DungeonMain", so that object must exist
			// when Setup first runs.
			m_uiBattle = GameObject.Find("DungeonMain").GetComponent<UiBattle>();
		}
		m_uiBattle.SetupRoot(i_uiRoot);
		m_uiBattle.SetupFadePanel();
		m_updatePlayer = UpdateNone;
		m_updateEnemy = UpdateNone;
		m_updateAbnormal = UpdateNone;
		m_loadBattleState = eBattleState.NONE;
		m_enemy = null;
		m_damage = 0;
		m_turnIntervalTime = 0f;
		m_bUseSaveData = false;
	}

	/// <summary>
	/// Copies the saved battle snapshot into the live battle data, sized by the enemy's weak-point
	/// frame count. For example, with 3 frames and a saved user deck of [2,4,0], only [2,4] is
	/// restored, because copying stops at the first zero.
	/// </summary>
	public void Load(EnemyData i_enemyData)
	{
		EnemyData enemyData = i_enemyData;
		int weakPointFrameNum = enemyData.WeakPointFrameNum;
		m_battleDataManager.WeakPointNum = weakPointFrameNum;
		SaveDungeonBattleData saveDungeonBattleData = SaveDataManager.instance.SaveDungeonData.m_battleData;
		BattleData battleData = m_battleDataManager.GetBattleData;
		battleData.m_bBattle = saveDungeonBattleData.m_bBattle;
		battleData.m_bPreemptiveAttack = saveDungeonBattleData.m_bPreemptiveAttack;
		battleData.m_isHitAll = saveDungeonBattleData.m_isHitAll;
		m_loadBattleState = (eBattleState)saveDungeonBattleData.m_state;
		battleData.m_step = saveDungeonBattleData.m_step;
		battleData.m_param1 = saveDungeonBattleData.m_param1;
		battleData.m_battleTurnNum = saveDungeonBattleData.m_battleTurnNum;
		for (int i = 0; i < weakPointFrameNum && saveDungeonBattleData.m_userDeck[i] != 0; i++)
		{
			battleData.m_userDeck.Add(saveDungeonBattleData.m_userDeck[i]);
		}
		// A single zero among the first weakPointFrameNum saved enemy entries makes the whole
		// enemy deck regenerate instead of restoring a partial one.
		bool isEnemyDeckIncomplete = false;
		for (int j = 0; j < weakPointFrameNum; j++)
		{
			if (saveDungeonBattleData.m_enemyDeck[j] == 0)
			{
				isEnemyDeckIncomplete = true;
				break;
			}
		}
		if (isEnemyDeckIncomplete)
		{
			m_battleDataManager.GenerateEnemyDeck(i_enemyData);
		}
		else
		{
			for (int k = 0; k < weakPointFrameNum; k++)
			{
				battleData.m_enemyDeck.Add(saveDungeonBattleData.m_enemyDeck[k]);
			}
		}
		// Each saved history entry becomes a BattleHistory holding a full weakPointFrameNum-length
		// deck plus its hit and graze counts, so the history panel can be rebuilt.
		for (int l = 0; l < saveDungeonBattleData.m_battleHistoryNum; l++)
		{
			List<int> historyDeck = new List<int>();
			SaveDungeonBattleHistory saveDungeonBattleHistory = saveDungeonBattleData.m_battleHistoryList[l];
			int[] deck = saveDungeonBattleHistory.m_deck;
			for (int m = 0; m < weakPointFrameNum; m++)
			{
				historyDeck.Add(deck[m]);
			}
			BattleHistory battleHistory = new BattleHistory();
			battleHistory.Set(historyDeck, saveDungeonBattleHistory.m_hitNum, saveDungeonBattleHistory.m_grazeNum);
			battleData.m_battleHistoryList.Add(battleHistory);
		}
	}

	/// <summary>
	/// Fresh encounter: plays the appear sound and intro fade, then hands off to BATTLE_FADE_OUT,
	/// which waits for the fade before the battle is set up.
	/// </summary>
	public void BattleStart(EnemyData i_enemyData, bool i_isPreemptiveAttack)
	{
		m_dungeonMenu.SetValidReaction(false);
		m_enemy = i_enemyData;
		m_battleDataManager.IsPreemitiveAttack = i_isPreemptiveAttack;
		m_battleDataManager.IsBattle = true;
		m_bBattleTurnLimit = false;
		m_bUseSaveData = false;
		m_uiBattle.SetVisibleUiBattleRoot(true);
		m_uiBattle.InitializeUiBattle();
		// BGM is stopped here and restarted by PlayBattleBgm only once the intro fade-in finishes.
		SoundUtil.StopBgm();
		PlayBattleAppearSe();
		m_uiBattle.GetFadeAnim().PlayIn();
		m_uiBattle.PlayAnimBattleStartIn();
		SetBattleState(eBattleState.BATTLE_FADE_OUT);
	}

	/// <summary>
	/// Resumed battle: loads the saved snapshot and builds the battle UI right away, then jumps
	/// straight to BATTLE_DATA_LOAD_WAIT with m_bUseSaveData set, skipping the intro fade states.
	/// </summary>
	public void BattleStart(EnemyData i_enemyData)
	{
		m_dungeonMenu.SetValidReaction(false);
		m_enemy = i_enemyData;
		m_bBattleTurnLimit = false;
		m_dungeonMenu.SetVisibleIconButtonAll(i_bVisible: false);
		m_uiDungeon.SetActiveMiniMap(i_flag: false);
		m_uiBattle.SetVisibleUiBattleRoot(true);
		m_uiBattle.InitializeUiBattle();
		m_enemy.Map3dObj.SetActive(value: false);
		Load(m_enemy);
		m_abnormalManager.SetupBattle();
		m_uiBattle.SetupUiBattle(m_enemy, m_battleDataManager);
		m_uiBattle.SetupUiBattleLoad(m_enemy, m_battleDataManager);
		m_bUseSaveData = true;
		SetBattleState(eBattleState.BATTLE_DATA_LOAD_WAIT);
	}

	/// <summary>
	/// Normal end of a battle: grants the enemy's drop, records the defeat, bumps the battle
	/// counter, unloads the monster's assets, then tears down the battle UI and brings back the
	/// dungeon menu and minimap.
	/// </summary>
	public void BattleEnd()
	{
		EnemyData.DropItemInfo dropItem = m_enemy.DropItem;
		GameManager.instance.UserData.AddItemDungeon(dropItem.Id, dropItem.HaveNum);
		GameManager.instance.SetDefeatMonster(m_enemy.BaseParam.m_id, dropItem.Id, dropItem.HaveNum);
		GameManager.instance.DungeonDataInfo.BattleNum++;
		AssetBundleManager.instance.UnloadForMonster(m_enemy.BaseParam.m_id);
		m_uiBattle.StopBattleAnim();
		m_uiBattle.GetSelectRuneObj().SetActive(value: false);
		m_uiBattle.GetResultWinObj().SetActive(value: false);
		m_uiBattle.GetResultLoseObj().SetActive(value: false);
		// Abnormal state ids run from 1 to ABNORMAL_STATE_ID_NUM, hence i + 1.
		for (int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++)
		{
			m_abnormalManager.StopEmitter(i + 1, i_bClear: false);
		}
		m_uiBattle.ResetSlidePlayerDeck();
		m_uiBattle.SetVisibleUiBattleRoot(i_bVisible: false);
		m_enemy.IsDead = true;
		m_enemy.Map3dObj.SetActive(value: false);
		m_enemy.Map2dObj.SetActive(value: false);
		m_enemy = null;
		SetBattleState(eBattleState.NONE);
		// The menu buttons stay hidden and unresponsive during the first tutorial dungeon.
		if (!DungeonUtil.IsFirstTutorialDungeon())
		{
			m_dungeonMenu.SetValidReaction(true);
			m_dungeonMenu.SetVisibleIconButtonAll(i_bVisible: true);
		}
		m_dungeonMenu.PlayHpAlert();
		m_uiDungeon.SetActiveMiniMap(i_flag: true);
		m_battleDataManager.ClearAll();
		SoundUtil.RequestDungeonBgm();
	}

	/// <summary>
	/// Applies the same rewards and bookkeeping as BattleEnd for the given enemy, but leaves the
	/// battle UI, sound and menu untouched.
	/// </summary>
	public void BattleEndForce(EnemyData i_enemyData)
	{
		m_enemy = i_enemyData;
		EnemyData.DropItemInfo dropItem = m_enemy.DropItem;
		GameManager.instance.UserData.AddItemDungeon(dropItem.Id, dropItem.HaveNum);
		GameManager.instance.SetDefeatMonster(m_enemy.BaseParam.m_id, dropItem.Id, dropItem.HaveNum);
		GameManager.instance.DungeonDataInfo.BattleNum++;
		m_enemy.IsDead = true;
		m_enemy.Map3dObj.SetActive(value: false);
		m_enemy.Map2dObj.SetActive(value: false);
		m_enemy = null;
		SetBattleState(eBattleState.NONE);
		m_battleDataManager.ClearAll();
	}

	public bool IsEndBattle()
	{
		// 18 is the index of BATTLE_END. Because UpdateBattleEnd does nothing, the state holds
		// there until the host resets it.
		return m_battleDataManager.State == 18;
	}

	protected override void _Update()
	{
		// Nothing advances while the global fade panel is fading; the go-home and resume paths
		// depend on this to wait out their fades.
		if (!(m_battleDataManager == null) && !FadePanel.instance.IsFade())
		{
			m_update[m_battleDataManager.State]();
		}
	}

	private void UpdateNone()
	{
	}

	/// <summary>
	/// Waits for the intro fade animation, then hides the enemy's 3D map model behind the battle UI
	/// before setup.
	/// </summary>
	private void UpdateBattleFadeOut()
	{
		if (!m_uiBattle.GetFadeAnim().IsPlaying())
		{
			m_enemy.Map3dObj.SetActive(value: false);
			m_uiBattle.SetVisibleUiBattleRoot(i_bVisible: true);
			SetBattleState(eBattleState.BATTLE_SETUP);
		}
	}

	private void UpdateBattleSetup()
	{
		// A fresh battle always generates a new enemy deck. With a pre-emptive attack the input UI
		// is switched off at once, because the enemy acts first.
		m_battleDataManager.GenerateEnemyDeck(m_enemy);
		m_dungeonMenu.SetVisibleIconButtonAll(i_bVisible: false);
		m_uiDungeon.SetActiveMiniMap(i_flag: false);
		m_uiBattle.SetupUiBattle(m_enemy, m_battleDataManager);
		m_abnormalManager.SetupBattle();
		if (m_battleDataManager.IsPreemitiveAttack)
		{
			SetupInputAfter();
		}
		SetBattleState(eBattleState.BATTLE_DATA_LOAD_WAIT);
	}

	/// <summary>
	/// Polls every frame until the monster's asset appears in the pool. Only then does the battle
	/// continue, either by resuming from save or by playing the intro-out animation.
	/// </summary>
	private void UpdateBattleDataLoadWait()
	{
		Object assetFromPoolForMonster = AssetBundleManager.instance.GetAssetFromPoolForMonster(m_enemy.BaseParam.m_id);
		if (!(assetFromPoolForMonster == null))
		{
			if (m_bUseSaveData)
			{
				SetStateFromLoadBattleState();
				FadePanel.instance.StartFadeIn(1f);
			}
			else
			{
				m_uiBattle.GetFadeAnim().PlayOut();
				m_uiBattle.PlayAnimBattleStartOut();
				SetBattleState(eBattleState.BATTLE_FADE_IN);
			}
		}
	}

	/// <summary>
	/// After the intro, a pre-emptive attack gives the first turn to the enemy; otherwise the
	/// player turn starts from its init step.
	/// </summary>
	private void UpdateBattleFadeIn()
	{
		if (!m_uiBattle.GetFadeAnim().IsPlaying())
		{
			m_uiBattle.StopAnimBattleStart();
			PlayBattleBgm();
			if (m_battleDataManager.IsPreemitiveAttack)
			{
				GoEnemyTurn();
			}
			else
			{
				SetBattleState(eBattleState.PLAYER_TURN);
				m_updatePlayer = UpdatePlayerTurnInit;
			}
		}
	}

	/// <summary>
	/// Maps the saved state to a live one. States from before the first turn restart that turn, and
	/// turn states resume at their saved step. Result states are re-decided in the same order the
	/// live flow uses: dead player, dead enemy, turn limit, floor-turn timeout. Both continue
	/// states restart the continue prompt.
	/// </summary>
	private void SetStateFromLoadBattleState()
	{
		// A saved enemy at zero HP or below has its sprite and deck hidden first, whichever branch
		// follows.
		if (m_enemy.HP <= 0)
		{
			DeadEnemy();
		}
		if (m_loadBattleState == eBattleState.BATTLE_FADE_OUT || m_loadBattleState == eBattleState.BATTLE_SETUP || m_loadBattleState == eBattleState.BATTLE_DATA_LOAD_WAIT || m_loadBattleState == eBattleState.BATTLE_FADE_IN)
		{
			if (!m_battleDataManager.IsPreemitiveAttack)
			{
				SetBattleState(eBattleState.PLAYER_TURN);
				m_updatePlayer = UpdatePlayerTurnInit;
			}
			else
			{
				SetupInputAfter();
				GoEnemyTurn();
			}
			PlayBattleBgm();
		}
		else if (m_loadBattleState == eBattleState.PLAYER_TURN)
		{
			m_updatePlayer = UpdatePlayerTurnLoadInit;
			if (m_battleDataManager.Step == 2)
			{
				m_updatePlayer = UpdatePlayerTurnAttackEndInterval;
				SetupInputAfter();
			}
			SetBattleState(eBattleState.PLAYER_TURN);
			PlayBattleBgm();
		}
		else if (m_loadBattleState == eBattleState.ABNORMAL_TURN)
		{
			SetupInputAfter();
			m_updateAbnormal = UpdateAbnormalTurnInit;
			if (m_battleDataManager.Step == 2)
			{
				m_updateAbnormal = UpdateAbnormalTurnEndInterval;
			}
			SetBattleState(eBattleState.ABNORMAL_TURN);
			PlayBattleBgm();
		}
		else if (m_loadBattleState == eBattleState.ENEMY_TURN)
		{
			SetupInputAfter();
			m_updateEnemy = UpdateEnemyTurnInit;
			// With ACTION_AFTER saved, the enemy's attack already happened, so Param1 restores the
			// remaining attack count and the turn resumes at the post-attack wait.
			if (m_battleDataManager.Step == 2)
			{
				if (m_battleDataManager.Param1 > 0)
				{
					m_enemyAttackNum = m_battleDataManager.Param1;
				}
				m_updateEnemy = UpdateEnemyTurnAttackAnimWait;
			}
			SetBattleState(eBattleState.ENEMY_TURN);
			PlayBattleBgm();
		}
		else if (m_loadBattleState == eBattleState.RESULT_IN || m_loadBattleState == eBattleState.RESULT_OUT || m_loadBattleState == eBattleState.RESULT_ITEM_DROP || m_loadBattleState == eBattleState.RESULT_BATTLE_TURN || m_loadBattleState == eBattleState.RESULT_HP_ALERT || m_loadBattleState == eBattleState.RESULT_TIME_ALERT || m_loadBattleState == eBattleState.FLOOR_TURN)
		{
			SetupInputAfter();
			if (DungeonPlayerUtil.IsDeadPlayer())
			{
				GoResultLose();
				return;
			}
			if (m_enemy.HP <= 0)
			{
				GoResultWin();
				return;
			}
			if (m_battleDataManager.BattleTurnNum >= DungeonDefine.BATTLE_TURN_LIMIT)
			{
				GoResultBattleTurn();
				return;
			}
			if (DungeonUtil.IsOverFloorTurn())
			{
				GoFloorTurn();
				return;
			}
		}
		else if (m_loadBattleState == eBattleState.CONTINUE_SETUP || m_loadBattleState == eBattleState.CONTINUE_CONFIRM)
		{
			SetupInputAfter();
			SetBattleState(eBattleState.CONTINUE_SETUP);
		}
		else if (m_loadBattleState == eBattleState.CONTINUE_RESULT)
		{
			Debug.Log("[E] CONTINUE_RESULT");
		}
		else
		{
			Debug.Log("[E] BATTLE_END");
		}
	}

	/// <summary>
	/// Runs the current player sub-step, then ticks the player attack effect every frame whatever
	/// the sub-step.
	/// </summary>
	private void UpdatePlayerTurn()
	{
		m_updatePlayer();
		m_uiBattle.GetEffectAttackPlayer().Update();
	}

	/// <summary>
	/// Starts a player turn from empty: hides every enemy-deck slot image and clears the player's
	/// placed runes before the deck panel slides up.
	/// </summary>
	private void UpdatePlayerTurnInit()
	{
		GameObject[] enemyDeckButtonObjList = m_uiBattle.GetEnemyDeckButtonObjList();
		for (int i = 0; i < AppDefine.MONSTER_RUNE_FRAME_NUM; i++)
		{
			enemyDeckButtonObjList[i].SetActive(value: false);
		}
		m_battleDataManager.UserDeck.Clear();
		m_uiBattle.PlayAnimSlidePlayerDeckUp();
		m_updatePlayer = UpdatePlayerTurnInitAnimWait;
		SetBattleStep(eStep.ACTION_BEFORE);
	}

	/// <summary>
	/// Used on resume; unlike UpdatePlayerTurnInit, it keeps the runes already placed in the
	/// restored user deck.
	/// </summary>
	private void UpdatePlayerTurnLoadInit()
	{
		m_uiBattle.PlayAnimSlidePlayerDeckUp();
		m_updatePlayer = UpdatePlayerTurnInitAnimWait;
		SetBattleStep(eStep.ACTION_BEFORE);
	}

	/// <summary>
	/// Once the deck panel has finished sliding, enables input and highlights the next slot to
	/// fill; that slot index equals the number of runes already placed. Fever is offered only while
	/// no rune is placed.
	/// </summary>
	private void UpdatePlayerTurnInitAnimWait()
	{
		if (!m_uiBattle.IsPlayingSlidePlayerDeck())
		{
			m_uiBattle.EnablePlayerDeckButtonList(i_bEnable: true);
			m_uiBattle.SetValidReactionEnemyDeckButtonList(i_bEnable: true);
			int count = m_battleDataManager.GetUserDeck().Count;
			m_uiBattle.PlayAnimTargetRuneFrame(count);
			bool isFeverEnabled = CheckEnabledFeverButton();
			m_uiBattle.SetFeverButton(isFeverEnabled && count == 0);
			if (isFeverEnabled)
			{
				m_uiBattle.StopAnimSelectRune();
			}
			else
			{
				m_uiBattle.PlayAnimSelectRune();
			}
			if (DungeonPlayerUtil.CheckAbnormal())
			{
				m_abnormalManager.PlayFilter();
				m_abnormalManager.SetVisibleTextExpAll(i_bVisible: true);
			}
			m_updatePlayer = UpdatePlayerTurnAct;
		}
	}

	/// <summary>
	/// Handles at most one input per frame, in priority order: a click on a filled enemy-deck slot
	/// cancels every placed rune, the fever button fills the deck, and a player rune button places
	/// one rune.
	/// </summary>
	private void UpdatePlayerTurnAct()
	{
		GameObject feverButtonObj = m_uiBattle.GetFeverButtonObj();
		CommonButton feverButton = m_uiBattle.GetFeverButton();
		CommonButton[] enemyDeckButtonList = m_uiBattle.GetEnemyDeckButtonList();
		GameObject[] enemyDeckButtonObjList = m_uiBattle.GetEnemyDeckButtonObjList();
		UserData userData = GameManager.instance.UserData;
		for (int i = 0; i < m_battleDataManager.GetEnemyDeck().Count; i++)
		{
			if (enemyDeckButtonList[i].IsClick)
			{
				enemyDeckButtonList[i].ResetState();
				List<int> userDeck = m_battleDataManager.GetUserDeck();
				// Each placed rune is refunded to the inventory before the deck is cleared, so
				// cancelling costs nothing.
				for (int j = 0; j < userDeck.Count; j++)
				{
					int runeItemIdFromRuneColor = AppUtil.GetRuneItemIdFromRuneColor(userDeck[j]);
					userData.AddItemDungeon(runeItemIdFromRuneColor, 1);
					enemyDeckButtonObjList[j].SetActive(value: false);
				}
				m_battleDataManager.UserDeck.Clear();
				ga.SingletonMono<UiStatusBar>.instance.SetRuneHaveNum(userData.RuneDataArray);
				bool isFeverEnabled = CheckEnabledFeverButton();
				m_uiBattle.SetFeverButton(isFeverEnabled);
				if (isFeverEnabled)
				{
					m_uiBattle.StopAnimSelectRune();
				}
				else
				{
					m_uiBattle.PlayAnimSelectRune();
				}
				m_uiBattle.PlayAnimTargetRuneFrame(0);
				// Slot 0 is highlighted again and every other slot's highlight is stopped.
				for (int k = 1; k < m_battleDataManager.GetEnemyDeck().Count; k++)
				{
					m_uiBattle.StopAnimTargetRuneFrame(k);
				}
				return;
			}
		}
		if (feverButtonObj.activeSelf && feverButton.IsClick)
		{
			// SetFever fills the user deck; every rune it placed is then shown in its slot and
			// taken from the inventory.
			m_battleDataManager.SetFever();
			List<int> feverDeck = m_battleDataManager.GetUserDeck();
			for (int l = 0; l < feverDeck.Count; l++)
			{
				enemyDeckButtonObjList[l].SetActive(value: true);
				int runeColor = feverDeck[l];
				string battleRuneSpriteName = DungeonUtil.GetBattleRuneSpriteName(runeColor);
				AppUtil.ChangeSpriteUIButton(enemyDeckButtonObjList[l], battleRuneSpriteName);
				m_uiBattle.StopAnimTargetRuneFrame(l);
				userData.SubItemDungeon(AppUtil.GetRuneItemIdFromRuneColor(runeColor), 1);
			}
			ga.SingletonMono<UiStatusBar>.instance.SetRuneHaveNum(userData.RuneDataArray);
			if (IsEndInput())
			{
				DoInputAfter();
			}
			return;
		}
		CommonButton[] playerDeckButtonList = m_uiBattle.GetPlayerDeckButtonList();
		for (int m = 0; m < AppDefine.RUNE_COLOR_NUM; m++)
		{
			if (!playerDeckButtonList[m].IsClick)
			{
				continue;
			}
			m_selectRuneIndex = m + 1;
			UserData.ItemInfo itemInfo = userData.GetItemInfo(userData.DungeonItemList, AppUtil.GetRuneItemIdFromRuneColor(m_selectRuneIndex));
			// With none of that colour in stock, all battle input is switched off and a dialog
			// offers runes for HP. UpdatePlayerTurnRuneAddConfirm takes over until the dialog is
			// answered.
			if (itemInfo.HaveNum == 0)
			{
				m_uiBattle.EnablePlayerDeckButtonList(i_bEnable: false);
				m_uiBattle.SetValidReactionEnemyDeckButtonList(i_bEnable: false);
				m_uiBattle.SetFeverButton(i_bVisible: false);
				m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: false);
				OpenDialogWindowRuneAddConfirm();
				m_updatePlayer = UpdatePlayerTurnRuneAddConfirm;
				break;
			}
			if (feverButtonObj.activeSelf)
			{
				m_uiBattle.SetFeverButton(i_bVisible: false);
				m_uiBattle.PlayAnimSelectRune();
			}
			m_battleDataManager.SetUserDeck(m_selectRuneIndex);
			playerDeckButtonList[m].ResetState();
			// The rune just added is last in the deck. For example, placing the second rune gives
			// count 2, so slot 1 is filled, and if WeakPointNum is 3, slot 2 is highlighted next.
			int filledSlotIndex = m_battleDataManager.GetUserDeck().Count - 1;
			enemyDeckButtonObjList[filledSlotIndex].SetActive(value: true);
			string selectRuneSpriteName = DungeonUtil.GetBattleRuneSpriteName(m_selectRuneIndex);
			AppUtil.ChangeSpriteUIButton(enemyDeckButtonObjList[filledSlotIndex], selectRuneSpriteName);
			m_uiBattle.StopAnimTargetRuneFrame(filledSlotIndex);
			if (m_battleDataManager.WeakPointNum > filledSlotIndex + 1)
			{
				m_uiBattle.PlayAnimTargetRuneFrame(filledSlotIndex + 1);
			}
			userData.SubItemDungeon(AppUtil.GetRuneItemIdFromRuneColor(m_selectRuneIndex), 1);
			// itemInfo was read before SubItemDungeon; the displayed count depends on whether
			// HaveNum reflects that subtraction.
			ga.SingletonMono<UiStatusBar>.instance.SetRuneHaveNum(m, itemInfo.HaveNum);
			if (IsEndInput())
			{
				DoInputAfter();
			}
			break;
		}
	}

	private bool IsEndInput()
	{
		return m_battleDataManager.IsEndSetDeck();
	}

	/// <summary>
	/// Locks all rune input and hides the fever button and abnormal text; it is also used on its
	/// own when the player must not act, as in pre-emptive or resumed turns.
	/// </summary>
	private void SetupInputAfter()
	{
		m_uiBattle.PlayAnimSlidePlayerDeckDown();
		m_uiBattle.EnablePlayerDeckButtonList(i_bEnable: false);
		m_uiBattle.SetValidReactionEnemyDeckButtonList(i_bEnable: false);
		m_uiBattle.SetFeverButton(i_bVisible: false);
		m_uiBattle.StopAnimSelectRune();
		m_abnormalManager.SetVisibleTextExpAll(i_bVisible: false);
	}

	/// <summary>
	/// Finishes the player's input: CheckDeck appends a history entry, and that last entry drives
	/// the damage. Enemy HP drops at once, before any animation, and the step is saved as
	/// ACTION_AFTER so a resume will not repeat the hit. The dungeon, floor and battle turn
	/// counters all advance here.
	/// </summary>
	private void DoInputAfter()
	{
		SetupInputAfter();
		m_battleDataManager.CheckDeck();
		BattleHistory battleHistory = m_battleDataManager.History[m_battleDataManager.History.Count - 1];
		m_uiBattle.GetUiBattleHistory().AddHistory(battleHistory);
		m_damage = CalcDamagePlayerToEnemy(battleHistory);
		m_enemyHpPrev = m_enemy.HP;
		m_enemy.HP -= m_damage;
		SetBattleStep(eStep.ACTION_AFTER);
		GameManager.instance.DungeonDataInfo.TurnNum++;
		GameManager.instance.DungeonDataInfo.FloorTurnNum++;
		m_battleDataManager.BattleTurnNum++;
		m_uiBattle.PlayAnimHitAndGraze(battleHistory);
		m_updatePlayer = UpdatePlayerTurnAttack;
	}

	/// <summary>
	/// Damage = ceil(((base·hit² + base·graze²/3 + base/WP²) · paralysis − def) · rand), where base
	/// is the sum of the placed runes' attack values. For example, with WP 3, base 30, 2 hits, 1
	/// graze, no paralysis, def 20 and rand 1.0: 120 + 10 + 3.33 − 20 = 113.33, which rounds up to
	/// 114.
	/// </summary>
	private int CalcDamagePlayerToEnemy(BattleHistory i_bh)
	{
		UserData userData = GameManager.instance.UserData;
		UserData.RuneData[] runeDataArray = userData.RuneDataArray;
		List<int> deck = i_bh.GetDeck;
		int baseDamage = 0;
		foreach (int runeColor in deck)
		{
			// Rune colours are 1-based, while RuneDataArray is 0-based.
			baseDamage += runeDataArray[runeColor - 1].Attack;
		}
		Debug.Log("baseDamage:" + baseDamage);
		float hitDamage = (float)baseDamage * (float)i_bh.GetHitNum * (float)i_bh.GetHitNum;
		float grazeDamage = (float)baseDamage * (float)i_bh.GetGrazeNum * (float)i_bh.GetGrazeNum / 3f;
		float minDamage = (float)baseDamage / ((float)m_battleDataManager.WeakPointNum * (float)m_battleDataManager.WeakPointNum);
		float paralysisRate = (!m_abnormalManager.CheckAbnormalState(AppDefine.ABNORMAL_STATE_ID_PARALYSIS)) ? 1f : 0.5f;
		float randomRate = Random.Range(0.9f, 1.1f);
		// Hitting every weak point multiplies the random factor, and so the whole result, by 1.5.
		if (i_bh.GetHitNum == m_battleDataManager.WeakPointNum)
		{
			randomRate *= 1.5f;
		}
		int damage = (int)Mathf.Ceil(((hitDamage + grazeDamage + minDamage) * paralysisRate - (float)m_enemy.BaseParam.m_def) * randomRate);
		// Every attack does at least 1 damage, even when defence exceeds the raw value.
		if (damage <= 0)
		{
			damage = 1;
		}
		Debug.Log("damage:" + damage);
		return damage;
	}

	/// <summary>
	/// Waits for the hit/graze animation, then plays the attack effect and the enemy HP gauge from
	/// m_enemyHpPrev down to the HP already applied.
	/// </summary>
	private void UpdatePlayerTurnAttack()
	{
		if (!m_uiBattle.IsPlaying())
		{
			BattleHistory battleHistory = m_battleDataManager.History[m_battleDataManager.History.Count - 1];
			m_uiBattle.PlayAnimPlayerAttack(battleHistory, m_damage, m_enemy);
			m_uiBattle.GetEnemyHpGauge().Play(m_enemyHpPrev, m_enemy.HP);
			m_updatePlayer = UpdatePlayerTurnAttackWait;
		}
	}

	private void UpdatePlayerTurnAttackWait()
	{
		if (!m_uiBattle.IsPlaying() && !ga.SingletonMono<UiStatusBar>.instance.IsPlayingHpGauge())
		{
			m_turnIntervalTime = 0f;
			m_updatePlayer = UpdatePlayerTurnAttackEndInterval;
		}
	}

	/// <summary>
	/// After the pause, the player's abnormal states still tick even if the enemy has just died.
	/// The abnormal turn then decides between a loss from poison, a win, and the enemy's turn.
	/// </summary>
	private void UpdatePlayerTurnAttackEndInterval()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.BATTLE_TURN_INTERVAL_TIME))
		{
			if (m_enemy.HP <= 0)
			{
				DeadEnemy();
				if (DungeonPlayerUtil.CheckAbnormal())
				{
					SetBattleState(eBattleState.ABNORMAL_TURN);
					m_updateAbnormal = UpdateAbnormalTurnInit;
				}
				else
				{
					GoResultWin();
				}
			}
			else if (DungeonPlayerUtil.CheckAbnormal())
			{
				SetBattleState(eBattleState.ABNORMAL_TURN);
				m_updateAbnormal = UpdateAbnormalTurnInit;
			}
			else
			{
				GoEnemyTurn();
			}
		}
	}

	private void DeadEnemy()
	{
		m_uiBattle.GetEnemyObj().SetActive(value: false);
		m_uiBattle.GetEnemyInfomationObj().SetActive(value: false);
		m_uiBattle.GetEnemyDeckRootObj().SetActive(value: false);
	}

	/// <summary>
	/// The message shows the HP cost as a whole percentage (rate × 100, truncated) and the number
	/// of runes supplied.
	/// </summary>
	private void OpenDialogWindowRuneAddConfirm()
	{
		int hpCostPercent = (int)(DungeonDefine.DAMAGE_RATE_RUNE_FROM_HP * 100f);
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = new DialogWindow.TextData
		{
			ObjName = "Txt"
		};
		textData.Text += string.Format(TextDataManager.instance.GetTextData("d_0500").m_text, hpCostPercent, DungeonDefine.BATTLE_SUPPLY_ELEMENT_NUM);
		textDataList.Add(textData);
		DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_YES_NO, textDataList, 0, "se_002B", "se_003");
	}

	/// <summary>
	/// No or close restores the input state without changing anything. Yes charges HP, adds the
	/// supplied runes of the selected colour, and returns to rune input, where the player still has
	/// to press the colour again to place one.
	/// </summary>
	private void UpdatePlayerTurnRuneAddConfirm()
	{
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		if (button != DialogWindowManager.eButton.INVALID)
		{
			if (button == DialogWindowManager.eButton.CLOSE || button == DialogWindowManager.eButton.NO)
			{
				DialogWindowUtil.CloseWindow();
				ga.SingletonMono<ga.InputManager>.instance.inputData.clear();
				m_uiBattle.EnablePlayerDeckButtonList(i_bEnable: true);
				m_uiBattle.SetValidReactionEnemyDeckButtonList(i_bEnable: true);
				bool isFeverEnabled = CheckEnabledFeverButton();
				// As after the trade, the fever button is offered only while no rune is placed.
				m_uiBattle.SetFeverButton(isFeverEnabled && m_battleDataManager.GetUserDeck().Count == 0);
				m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: true);
				m_updatePlayer = UpdatePlayerTurnAct;
			}
			else
			{
				DialogWindowUtil.CloseWindow();
				ga.SingletonMono<ga.InputManager>.instance.inputData.clear();
				UserData userData = GameManager.instance.UserData;
				int hp = userData.Hp;
				// The cost is a share of current HP, truncated, so it shrinks as HP falls; HP is
				// then clamped at 0.
				int hpCost = (int)((float)userData.Hp * DungeonDefine.DAMAGE_RATE_RUNE_FROM_HP);
				userData.Hp -= hpCost;
				if (userData.Hp < 0)
				{
					userData.Hp = 0;
				}
				ga.SingletonMono<UiStatusBar>.instance.PlayHpAnim(hp, userData.Hp);
				userData.AddItemDungeon(AppUtil.GetRuneItemIdFromRuneColor(m_selectRuneIndex), DungeonDefine.BATTLE_SUPPLY_ELEMENT_NUM);
				ga.SingletonMono<UiStatusBar>.instance.SetRuneHaveNum(userData.RuneDataArray);
				m_uiBattle.EnablePlayerDeckButtonList(i_bEnable: true);
				m_uiBattle.SetValidReactionEnemyDeckButtonList(i_bEnable: true);
				if (m_battleDataManager.GetUserDeck().Count == 0)
				{
					bool isFeverEnabled = CheckEnabledFeverButton();
					m_uiBattle.SetFeverButton(isFeverEnabled);
					if (isFeverEnabled)
					{
						m_uiBattle.StopAnimSelectRune();
					}
				}
				m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: true);
				m_updatePlayer = UpdatePlayerTurnAct;
			}
		}
	}

	private void UpdateAbnormalTurn()
	{
		m_updateAbnormal();
	}

	/// <summary>
	/// Abnormal turn: marks the step, lets the abnormal manager apply its effects, then waits for
	/// the HP gauge before pausing.
	/// </summary>
	private void UpdateAbnormalTurnInit()
	{
		SetBattleStep(eStep.ACTION_BEFORE);
		m_updateAbnormal = UpdateAbnormalTurnAct;
	}

	private void UpdateAbnormalTurnAct()
	{
		// Only poison gets an action label here, while UpdateAbnormal applies every active state.
		if (DungeonPlayerUtil.CheckAbnormal(AppDefine.ABNORMAL_STATE_ID_POISON))
		{
			m_abnormalManager.SetVisibleTextAction(AppDefine.ABNORMAL_STATE_ID_POISON, i_bVisible: true, 0);
		}
		m_abnormalManager.UpdateAbnormal();
		SetBattleStep(eStep.ACTION_AFTER);
		m_updateAbnormal = UpdateAbnormalTurnAnimWait;
	}

	private void UpdateAbnormalTurnAnimWait()
	{
		if (!ga.SingletonMono<UiStatusBar>.instance.IsPlayingHpGauge())
		{
			for (int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++)
			{
				m_abnormalManager.SetVisibleTextAction(i + 1, i_bVisible: false, 0);
			}
			m_turnIntervalTime = 0f;
			m_updateAbnormal = UpdateAbnormalTurnEndInterval;
		}
	}

	/// <summary>
	/// After the pause, a dead player is checked before a dead enemy, so a player who dies from
	/// poison in the same turn the enemy dies loses.
	/// </summary>
	private void UpdateAbnormalTurnEndInterval()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.BATTLE_TURN_INTERVAL_TIME))
		{
			if (DungeonPlayerUtil.IsDeadPlayer())
			{
				GoResultLose();
			}
			else if (m_enemy.HP <= 0)
			{
				GoResultWin();
			}
			else
			{
				GoEnemyTurn();
			}
		}
	}

	private void UpdateAbnormalTurnDialog()
	{
	}

	private void UpdateEnemyTurn()
	{
		m_updateEnemy();
		m_uiBattle.GetEffectAttackEnemy().Update();
	}

	/// <summary>
	/// Hands over to the enemy: the abnormal screen filter is stopped first, then the enemy
	/// sub-steps start from init.
	/// </summary>
	private void GoEnemyTurn()
	{
		if (DungeonPlayerUtil.CheckAbnormal())
		{
			m_abnormalManager.StopFilter();
		}
		SetBattleState(eBattleState.ENEMY_TURN);
		m_updateEnemy = UpdateEnemyTurnInit;
	}

	/// <summary>
	/// A count of zero or less starts a new enemy turn with 1 attack, plus 1 if the player is
	/// slowed, except on the pre-emptive turn. A positive count means more attacks from this same
	/// turn are still pending, so it is kept.
	/// </summary>
	private void UpdateEnemyTurnInit()
	{
		m_bAbnormal = false;
		if (m_enemyAttackNum <= 0)
		{
			m_enemyAttackNum = 1;
			if (!m_battleDataManager.IsPreemitiveAttack && m_abnormalManager.CheckAbnormalState(AppDefine.ABNORMAL_STATE_ID_SLOW))
			{
				m_enemyAttackNum++;
			}
		}
		// A pre-emptive attack is shown as an extra opening animation that deals 0 damage, then
		// the normal attack follows. The flag is cleared so this happens only once per battle.
		if (m_battleDataManager.IsPreemitiveAttack)
		{
			m_battleDataManager.IsPreemitiveAttack = false;
			int damage = 0;
			int actionId = DungeonDefine.ENEMY_ACTION_ID_PREEMPTIVE_ATTACK;
			m_uiBattle.SetVisibleEnemyAttackName(i_flag: true);
			m_uiBattle.SetEnemyAttackName(TextDataManager.instance.GetTextData("d_1000").m_text);
			m_uiBattle.PlayAnimEnemyAttack(actionId, damage);
			m_updateEnemy = UpdateEnemyTurnPreemptiveAttackWait;
		}
		else
		{
			m_updateEnemy = UpdateEnemyTurnAttack;
		}
		// Param1 saves the remaining attack count so a resumed battle can finish this turn.
		SetBattleParam1(m_enemyAttackNum);
		SetBattleStep(eStep.ACTION_BEFORE);
	}

	private void UpdateEnemyTurnPreemptiveAttackWait()
	{
		if (!m_uiBattle.IsPlaying())
		{
			m_updateEnemy = UpdateEnemyTurnAttack;
		}
	}

	/// <summary>
	/// Picks an action by a cumulative-rate roll from 0 to 99. For example, rates [50,30,20] with a
	/// roll of 65 skip index 0 (65 ≥ 50) and stop at index 1 (65 &lt; 80). If the roll is at or
	/// above the sum of all rates, index 0 is used.
	/// </summary>
	private void UpdateEnemyTurnAttack()
	{
		int roll = Random.Range(0, 100);
		MonsterActionTableData.Param actionTableParam = m_enemy.Action.MonsterActionTableParam;
		int actionIndex = 0;
		int cumulativeRate = 0;
		for (int i = 0; i < AppDefine.MONSTER_ACTION_NUM; i++)
		{
			cumulativeRate += actionTableParam.m_actionRate[i];
			if (roll >= cumulativeRate)
			{
				continue;
			}
			actionIndex = i;
			break;
		}
		UserData userData = GameManager.instance.UserData;
		m_enemyAction = m_enemy.Action.MonsterActionData[actionIndex];
		int damage = 0;
		// An action whose id is 1 deals no damage. The others deal (atk × rate − defence) × a
		// random factor from 0.9 to 1.1, truncated, with a minimum of 1. For example, atk 50, rate
		// 1.2 and defence 20 give 40, or 36 to 44 after the random factor.
		if (m_enemyAction.m_id != 1)
		{
			float randomRate = Random.Range(0.9f, 1.1f);
			damage = (int)(((float)m_enemy.BaseParam.m_atk * m_enemyAction.m_damageRate - (float)userData.Defence) * randomRate);
			if (damage <= 0)
			{
				damage = 1;
			}
			Debug.Log("EnemyAttackName:" + m_enemyAction.m_name);
			int hp = userData.Hp;
			userData.Hp -= damage;
			if (userData.Hp < 0)
			{
				userData.Hp = 0;
			}
			ga.SingletonMono<UiStatusBar>.instance.PlayHpAnim(hp, userData.Hp);
		}
		m_uiBattle.SetVisibleEnemyAttackName(i_flag: true);
		m_uiBattle.SetEnemyAttackName(m_enemyAction.m_name);
		m_uiBattle.PlayAnimEnemyAttack(m_enemyAction.m_id, damage);
		if (m_enemyAction.m_abnormalId > 0)
		{
			// The abnormal roll runs from 1 to 10000 and the prevent parameter is scaled by 100.
			// For example, a prevent value of 30 gives a threshold of 3000, so the state lands
			// when the roll is above 3000, which is 70% of the time.
			int rateScale = 100;
			roll = Random.Range(1, 100 * rateScale + 1);
			int preventThreshold = userData.GetAbnormalPreventParam(m_enemyAction.m_abnormalId - 1) * rateScale;
			m_bAbnormal = preventThreshold < roll;
			if (m_bAbnormal)
			{
				// Newly inflicting slow on a player who is not already slowed grants this enemy an
				// extra attack in the current turn.
				if (!DungeonPlayerUtil.CheckAbnormal(AppDefine.ABNORMAL_STATE_ID_SLOW) && m_enemyAction.m_abnormalId == AppDefine.ABNORMAL_STATE_ID_SLOW)
				{
					m_enemyAttackNum++;
				}
				m_abnormalManager.SetData(m_enemyAction.m_abnormalId, m_enemyAction.m_atkEffectContinueTurn);
			}
		}
		// Counts the attack just made, then saves the step as ACTION_AFTER.
		SetBattleParam1(--m_enemyAttackNum);
		SetBattleStep(eStep.ACTION_AFTER);
		m_updateEnemy = UpdateEnemyTurnAttackAnimWait;
	}

	private void UpdateEnemyTurnAttackAnimWait()
	{
		if (!m_uiBattle.IsPlaying())
		{
			m_turnIntervalTime = 0f;
			if (m_bAbnormal)
			{
				m_updateEnemy = UpdateEnemyTurnAbnormal;
			}
			else
			{
				m_updateEnemy = UpdateEnemyTurnAttackEndInterval;
			}
		}
	}

	/// <summary>
	/// Pauses for the turn interval, then plays the inflicted state's effect. The timer is reset
	/// because UpdateEnemyTurnAbnormalAnimWait counts its own duration.
	/// </summary>
	private void UpdateEnemyTurnAbnormal()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.BATTLE_TURN_INTERVAL_TIME))
		{
			m_abnormalManager.PlayAbnormal(m_enemyAction.m_abnormalId, StateFilterFlicker.eType.ATTACK);
			m_turnIntervalTime = 0f;
			m_updateEnemy = UpdateEnemyTurnAbnormalAnimWait;
		}
	}

	private void UpdateEnemyTurnAbnormalAnimWait()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.STATE_EFFECT_NORMAL_TIME))
		{
			m_abnormalManager.StopEmitter(m_enemyAction.m_abnormalId, i_bClear: false);
			m_updateEnemy = UpdateEnemyTurnAttackEndInterval;
		}
	}

	/// <summary>
	/// After the pause: a dead player loses first, and any remaining attacks loop back through a
	/// slow-label pause. After that come the turn limit and the floor-turn timeout; otherwise it is
	/// the player's turn again.
	/// </summary>
	private void UpdateEnemyTurnAttackEndInterval()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.BATTLE_TURN_INTERVAL_TIME))
		{
			m_uiBattle.SetVisibleEnemyAttackName(i_flag: false);
			if (DungeonPlayerUtil.IsDeadPlayer())
			{
				GoResultLose();
				return;
			}
			if (m_enemyAttackNum > 0)
			{
				m_turnIntervalTime = 0f;
				m_updateEnemy = UpdateEnemyTurnAttackEndInterval2;
				m_abnormalManager.SetVisibleTextAction(AppDefine.ABNORMAL_STATE_ID_SLOW, i_bVisible: true, 0);
				return;
			}
			if (m_battleDataManager.BattleTurnNum >= DungeonDefine.BATTLE_TURN_LIMIT)
			{
				GoResultBattleTurn();
				return;
			}
			if (DungeonUtil.IsOverFloorTurn())
			{
				GoFloorTurn();
				return;
			}
			SetBattleState(eBattleState.PLAYER_TURN);
			m_updatePlayer = UpdatePlayerTurnInit;
		}
	}

	/// <summary>
	/// Clears every action label and reruns the enemy init; because m_enemyAttackNum is still
	/// positive, the init keeps that count.
	/// </summary>
	private void UpdateEnemyTurnAttackEndInterval2()
	{
		m_turnIntervalTime += Time.deltaTime;
		if (!(m_turnIntervalTime < DungeonDefine.BATTLE_ABNORMAL_DISPLAY_TIME))
		{
			for (int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++)
			{
				m_abnormalManager.SetVisibleTextAction(i + 1, i_bVisible: false, 0);
			}
			SetBattleState(eBattleState.ENEMY_TURN);
			m_updateEnemy = UpdateEnemyTurnInit;
		}
	}

	/// <summary>
	/// Turn-limit end: the enemy is hidden, and because no result animation plays,
	/// UpdateBattleResultIn moves on without a tap when the player is alive.
	/// </summary>
	private void GoResultBattleTurn()
	{
		DeadEnemy();
		m_uiBattle.SetFeverButton(i_bVisible: false);
		m_bBattleTurnLimit = true;
		SetBattleState(eBattleState.RESULT_IN);
	}

	private void GoResultWin()
	{
		m_uiBattle.SetFeverButton(i_bVisible: false);
		m_uiBattle.PlayAnimResultWinIn();
		SetBattleState(eBattleState.RESULT_IN);
		SoundUtil.StopBgm();
		SoundUtil.RequestJingle("jingle_001");
	}

	/// <summary>
	/// A loss hides the enemy deck in addition to what a win does, and plays the defeat jingle.
	/// </summary>
	private void GoResultLose()
	{
		m_uiBattle.GetEnemyDeckRootObj().SetActive(value: false);
		m_uiBattle.SetFeverButton(i_bVisible: false);
		m_uiBattle.PlayAnimResultLoseIn();
		SetBattleState(eBattleState.RESULT_IN);
		SoundUtil.StopBgm();
		SoundUtil.RequestJingle("jingle_002");
	}

	/// <summary>
	/// A floor timeout hands control to the floor-turn display; UpdateFloorTurn then sends the
	/// battle to the continue prompt.
	/// </summary>
	private void GoFloorTurn()
	{
		m_dungeonFloorTurn.Start(DungeonFloorTurn.eType.TIMEOUT);
		SetBattleState(eBattleState.FLOOR_TURN);
		SoundUtil.StopBgm();
	}

	/// <summary>
	/// Once animations stop, a turn-limit ending with the player alive goes straight on, and any
	/// other ending waits for a tap. A dead player goes to the continue prompt, while a live one
	/// goes to the drop or turn-limit dialog.
	/// </summary>
	private void UpdateBattleResultIn()
	{
		if (!m_uiBattle.IsPlaying())
		{
			if (m_bBattleTurnLimit && !DungeonPlayerUtil.IsDeadPlayer())
			{
				SetBattleState(eBattleState.RESULT_OUT);
			}
			else if (ga.SingletonMono<ga.InputManager>.instance.inputData.tapCount > 0)
			{
				if (DungeonPlayerUtil.IsDeadPlayer())
				{
					m_uiBattle.PlayAnimResultLoseOut();
					SetBattleState(eBattleState.CONTINUE_SETUP);
				}
				else
				{
					m_uiBattle.PlayAnimResultWinOut();
					SetBattleState(eBattleState.RESULT_OUT);
				}
			}
		}
	}

	private void UpdateBattleResultOut()
	{
		if (!m_uiBattle.IsPlaying())
		{
			m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: false);
			if (m_bBattleTurnLimit)
			{
				OpenDialogWindowBattleTurn();
				SetBattleState(eBattleState.RESULT_BATTLE_TURN);
			}
			else
			{
				OpenDialogWindowDropItem();
				SetBattleState(eBattleState.RESULT_ITEM_DROP);
			}
		}
	}

	private void OpenDialogWindowDropItem()
	{
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		TextDataManager textDataManager = TextDataManager.instance;
		EnemyData.DropItemInfo dropItem = m_enemy.DropItem;
		ItemData.Param itemData = ItemDataManager.instance.GetItemData(dropItem.Id);
		// A rarity prefix is added only for items whose id is above the purple rune item id and
		// whose rarity is above normal; its text key is built from rarity − 1.
		if (itemData.m_id > AppDefine.RUNE_COLOR_PERPLE_ITEM_ID && itemData.m_rarity > AppDefine.ITEM_RARITY_NORMAL)
		{
			textData.Text = textData.Text + textDataManager.GetTextData($"d_030{itemData.m_rarity - 1}").m_text + " ";
		}
		textData.Text += string.Format(textDataManager.GetTextData("d_0200").m_text, itemData.m_name, dropItem.HaveNum);
		textData.Text += "\n";
		textData.Text += textDataManager.GetTextData("d_0201").m_text;
		textDataList.Add(textData);
		DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, itemData.m_rarity, "se_002B", "se_003");
	}

	/// <summary>
	/// Answers only close or the C button. A ratio of HP to max HP at or below the alert rate shows
	/// the HP alert first, and a pending floor-turn alert comes next; with neither, the battle
	/// ends.
	/// </summary>
	private void UpdateBattleResultItemDrop()
	{
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		if (button != DialogWindowManager.eButton.INVALID && (button == DialogWindowManager.eButton.CLOSE || button == DialogWindowManager.eButton.C))
		{
			UserData userData = GameManager.instance.UserData;
			if (AppDefine.PLAYER_HP_ALERT_RATE >= (float)userData.Hp / (float)userData.HpMax)
			{
				OpenDialogWindowHpAlert();
				SetBattleState(eBattleState.RESULT_HP_ALERT);
			}
			else if (DungeonUtil.IsAlertFloorTurn())
			{
				m_dungeonFloorTurn.SetAlert(i_flag: true);
				m_dungeonFloorTurn.Start(DungeonFloorTurn.eType.ALERT);
				SetBattleState(eBattleState.RESULT_TIME_ALERT);
			}
			else
			{
				DialogWindowUtil.CloseWindow();
				m_uiBattle.GetUiBattleHistory().Close();
				ga.SingletonMono<ga.InputManager>.instance.inputData.clear();
				SetBattleState(eBattleState.BATTLE_END);
			}
		}
	}

	private void OpenDialogWindowBattleTurn()
	{
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = new DialogWindow.TextData
		{
			ObjName = "Txt"
		};
		textData.Text += string.Format(TextDataManager.instance.GetTextData("d_0501").m_text, m_uiBattle.GetEnemyNameText());
		textDataList.Add(textData);
		DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, 0, "se_002B", "se_003");
	}

	/// <summary>
	/// The turn-limit dialog is answered exactly like the drop dialog, including the HP and
	/// floor-turn alerts that may follow.
	/// </summary>
	private void UpdateBattleResultBattleTurn()
	{
		UpdateBattleResultItemDrop();
	}

	private void OpenDialogWindowHpAlert()
	{
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = new DialogWindow.TextData
		{
			ObjName = "Txt",
			Text = TextDataManager.instance.GetTextData("d_1100").m_text
		};
		textDataList.Add(textData);
		DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, 0, "se_002B", "se_003");
	}

	private void UpdateBattleResultHpAlert()
	{
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		if (button != DialogWindowManager.eButton.INVALID && (button == DialogWindowManager.eButton.CLOSE || button == DialogWindowManager.eButton.C))
		{
			if (DungeonUtil.IsAlertFloorTurn())
			{
				m_dungeonFloorTurn.SetAlert(i_flag: true);
				m_dungeonFloorTurn.Start(DungeonFloorTurn.eType.ALERT);
				SetBattleState(eBattleState.RESULT_TIME_ALERT);
			}
			else
			{
				DialogWindowUtil.CloseWindow();
				m_uiBattle.GetUiBattleHistory().Close();
				ga.SingletonMono<ga.InputManager>.instance.inputData.clear();
				SetBattleState(eBattleState.BATTLE_END);
			}
		}
	}

	/// <summary>
	/// Runs the floor-turn alert until it finishes, then ends the battle.
	/// </summary>
	private void UpdateBattleResultTimeAlert()
	{
		m_dungeonFloorTurn.Update();
		if (!m_dungeonFloorTurn.IsExec())
		{
			m_uiBattle.GetUiBattleHistory().Close();
			ga.SingletonMono<ga.InputManager>.instance.inputData.clear();
			SetBattleState(eBattleState.BATTLE_END);
		}
	}

	private void UpdateContinueSetup()
	{
		if (!m_uiBattle.IsPlaying())
		{
			m_dungeonContinue.ContinueStart();
			m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: false);
			SetBattleState(eBattleState.CONTINUE_CONFIRM);
		}
	}

	/// <summary>
	/// While the continue UI is active it just updates. When it closes, accepting restores full HP,
	/// resets the floor turn count and clears abnormal states, then goes to a win, the turn limit,
	/// a floor timeout or a fresh player turn. Declining opens the battle result screen. Either way
	/// ContinueEnd runs afterwards.
	/// </summary>
	private void UpdateContinueConfirm()
	{
		m_dungeonContinue.Update();
		if (!m_dungeonContinue.IsContinue())
		{
			if (m_dungeonContinue.IsContinueExec())
			{
				UserData userData = GameManager.instance.UserData;
				userData.Hp = userData.HpMax;
				GameManager.instance.DungeonDataInfo.FloorTurnNum = 0;
				m_abnormalManager.EndAbnormal(AppDefine.ABNORMAL_STATE_ID_ALL);
				ga.SingletonMono<UiStatusBar>.instance.UpdateStatus();
				if (m_enemy.HP <= 0)
				{
					GoResultWin();
				}
				else
				{
					PlayBattleBgm();
					if (m_battleDataManager.BattleTurnNum >= DungeonDefine.BATTLE_TURN_LIMIT)
					{
						GoResultBattleTurn();
						return;
					}
					if (DungeonUtil.IsOverFloorTurn())
					{
						GoFloorTurn();
						return;
					}
					// Zeroing the attack count makes the next enemy turn start a fresh count
					// instead of finishing the one that killed the player.
					m_enemyAttackNum = 0;
					SetBattleState(eBattleState.PLAYER_TURN);
					m_updatePlayer = UpdatePlayerTurnInit;
					m_uiBattle.GetEnemyDeckRootObj().SetActive(value: true);
					m_uiBattle.PlayAnimSelectRune();
					m_uiBattle.GetUiBattleHistory().SetValidScroll(i_bScroll: true);
				}
			}
			else
			{
				m_uiBattle.SetVisibleUiBattleRoot(i_bVisible: false);
				m_dungeonResult.ResultStart(DungeonResultData.eResultState.BATTLE);
				m_abnormalManager.EndAbnormal(AppDefine.ABNORMAL_STATE_ID_ALL);
				SetBattleState(eBattleState.CONTINUE_RESULT);
			}
			m_dungeonContinue.ContinueEnd();
		}
	}

	/// <summary>
	/// When the result screen closes, a fade-out starts; UpdateGoHome runs once _Update resumes
	/// after the fade.
	/// </summary>
	private void UpdateContinueResult()
	{
		m_dungeonResult.Update();
		if (!m_dungeonResult.IsResult())
		{
			FadePanel.instance.StartFadeOut(1f);
			SetBattleState(eBattleState.GO_HOME);
		}
	}

	private void UpdateFloorTurn()
	{
		m_dungeonFloorTurn.Update();
		if (!m_dungeonFloorTurn.IsExec())
		{
			SetBattleState(eBattleState.CONTINUE_SETUP);
		}
	}

	/// <summary>
	/// After the fade, the failed run is written into the home state. Runes are moved back to the
	/// item list, status, abnormals and dungeon items are reset, and the scene is set to home. Each
	/// save block reflects the app data before it is saved, and the scene changes only after all
	/// three are saved.
	/// </summary>
	private void UpdateGoHome()
	{
		if (FadePanel.instance.IsEndFade())
		{
			WaitDialogWindow.instance.StartLoading();
			UserData userData = GameManager.instance.UserData;
			userData.AddRuneDataArrayToItemList();
			userData.ResetStatus();
			m_abnormalManager.EndAbnormal(AppDefine.ABNORMAL_STATE_ID_ALL);
			userData.DungeonItemList.Clear();
			ga.SingletonMono<UiStatusBar>.instance.UpdateStatus();
			GameManager.instance.IsFailedDungeon = true;
			SceneManager.instance.CurrentSceneName = SceneManager.SCENE_HOME;
			SceneManager.instance.NextSceneName = SceneManager.SCENE_HOME;
			SaveDataManager saveDataManager = SaveDataManager.instance;
			Debug.Log("Before:" + SceneManager.instance.CurrentSceneName);
			saveDataManager.SystemData.ReflectAppToSaveData();
			Debug.Log("After:" + SceneManager.instance.CurrentSceneName);
			saveDataManager.GameCommon.ReflectAppToSaveData();
			saveDataManager.GameDungeon.ReflectAppToSaveData();
			saveDataManager.SystemData.Save(true);
			saveDataManager.GameCommon.Save(true);
			saveDataManager.GameDungeon.Save(true);
			SceneManager.instance.ChangeScene();
			SetBattleState(eBattleState.WAIT_CHANGE_SCENE);
		}
	}

	private void UpdateBattleEnd()
	{
	}

	private void UpdateWaitChangeScene()
	{
	}

	/// <summary>
	/// Fever is possible only after a hit-all result and when the stock of each colour covers the
	/// enemy deck. For example, a deck [2,2,5] with one colour-2 rune fails on the second 2, when
	/// the stock reaches −1.
	/// </summary>
	private bool CheckEnabledFeverButton()
	{
		if (!m_battleDataManager.IsHitAll)
		{
			return false;
		}
		UserData userData = GameManager.instance.UserData;
		int[] runeStock = new int[5]
		{
			userData.RuneDataArray[0].ItemInfo.HaveNum,
			userData.RuneDataArray[1].ItemInfo.HaveNum,
			userData.RuneDataArray[2].ItemInfo.HaveNum,
			userData.RuneDataArray[3].ItemInfo.HaveNum,
			userData.RuneDataArray[4].ItemInfo.HaveNum
		};
		List<int> enemyDeck = m_battleDataManager.GetEnemyDeck();
		for (int i = 0; i < enemyDeck.Count; i++)
		{
			int colorIndex = enemyDeck[i] - 1;
			runeStock[colorIndex]--;
			if (runeStock[colorIndex] < 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Bosses get their own battle track; the null check skips this when no enemy is set.
	/// </summary>
	private void PlayBattleBgm()
	{
		if (!(m_enemy == null))
		{
			SoundUtil.RequestBgm(m_enemy.IsBoss ? "bgm_005" : "bgm_004C");
		}
	}

	private void PlayBattleAppearSe()
	{
		if (!(m_enemy == null))
		{
			SoundUtil.RequestSe(m_enemy.IsBoss ? "se_041" : "se_008", i_bLoop: false);
		}
	}

	private void OnGUI()
	{
	}
}
