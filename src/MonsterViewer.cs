/*
 * Shows one monster at a time for browsing. On the first frame it sets up the dungeon camera and
 * the monster UI, then each frame polls four buttons that step the monster id forward or back,
 * toggle the UI panels, or return to the boot scene. Control runs through one delegate slot,
 * m_updateState, which moves from UpdateInitialize to UpdateMonsterSelect and stays there. Each
 * button handler is looked up by index in m_updatButton, whose order must match eButtonType and
 * the button array from UiMonsterViewer.
 */
using UnityEngine;

public class MonsterViewer : BaseMonoBehaviour
{
	private delegate void UpdateState();

	private enum eButtonType
	{
		MONSTER_NEXT,
		MONSTER_PREV,
		UI_VISIBLE,
		BACK_BOOT_SCENE,
		MAX
	}

	private static readonly int MONSTER_KIND_NUM = 60;
	private CommonButton[] m_buttonArray;
	private MonsterViewer.eButtonType m_buttonState;
	private UiMonsterViewer m_uiMonster;
	private bool m_isUiVisible;
	/// <summary>
	/// Current per-frame step; while it is null, _Update does nothing.
	/// </summary>
	private MonsterViewer.UpdateState m_updateState;
	private MonsterViewer.UpdateState[] m_updatButton;
	/// <summary>
	/// Monster id on display, kept in the range 1 to MONSTER_KIND_NUM by the next and prev
	/// handlers.
	/// </summary>
	private int m_enemyId = 1;

	protected override void _Start()
	{
		Debug.Log("SceneName:" + Application.loadedLevelName);
		this.m_updateState = new MonsterViewer.UpdateState(this.UpdateInitialize);
	}

	protected override void _OnDestroy()
	{
	}

	protected override void _Update()
	{
		if (this.m_updateState == null)
		{
			return;
		}
		this.m_updateState();
	}

	protected override void _FixedUpdate()
	{
	}

	private void UpdateInitialize()
	{
		GameObject.Find("Camera3d").GetComponent<Camera3d>().SetDungeonCamera();
		if (this.m_uiMonster == null)
		{
			this.m_uiMonster = new UiMonsterViewer();
		}
		this.m_uiMonster.Initialize();
		this.m_buttonArray = this.m_uiMonster.GetButtonArray();
		this.m_isUiVisible = true;
		ga.SingletonMono<UiStatusBar>.instance.SetVisible(this.m_isUiVisible);
		this.m_updatButton = new MonsterViewer.UpdateState[]
		{
			new MonsterViewer.UpdateState(this.UpdateButtonMonsterNext),
			new MonsterViewer.UpdateState(this.UpdateButtonMonsterPrev),
			new MonsterViewer.UpdateState(this.UpdateButtonUiVisible),
			new MonsterViewer.UpdateState(this.UpdateButtonBackBoot)
		};
		this.SetUpMonster(this.m_enemyId);
		this.m_updateState = new MonsterViewer.UpdateState(this.UpdateMonsterSelect);
	}

	private void UpdateMonsterSelect()
	{
		// Handles at most the first clicked button per frame. ResetState runs before the handler
		// so the same click is not seen again on the next frame.
		for (int i = 0; i < 4; i++)
		{
			if (this.m_buttonArray[i].IsClick)
			{
				this.m_buttonArray[i].ResetState();
				this.m_updatButton[i]();
				break;
			}
		}
	}

	private void UpdateButtonMonsterNext()
	{
		Debug.Log("next");
		this.m_enemyId++;
		// Wraps forward: at 60, next gives 61, which resets to 1.
		if (this.m_enemyId > MonsterViewer.MONSTER_KIND_NUM)
		{
			this.m_enemyId = 1;
		}
		this.SetUpMonster(this.m_enemyId);
	}

	private void UpdateButtonMonsterPrev()
	{
		Debug.Log("prev");
		this.m_enemyId--;
		// Wraps backward: at 1, prev gives 0, which becomes 60.
		if (this.m_enemyId <= 0)
		{
			this.m_enemyId = MonsterViewer.MONSTER_KIND_NUM;
		}
		this.SetUpMonster(this.m_enemyId);
	}

	private void SetUpMonster(int i_enemyId)
	{
		Debug.Log("MonsterId:" + i_enemyId);
		EnemyData enemyData = new EnemyData();
		MonsterData.Param param = ga.SingletonMono<MonsterDataManager>.instance.GetMonsterData(i_enemyId);
		// The viewer gets a new Param built from the manager's entry rather than the entry object
		// itself.
		enemyData.BaseParam = new MonsterData.Param(param);
		this.m_uiMonster.SetUpEnemy(enemyData);
	}

	private void UpdateButtonUiVisible()
	{
		this.m_isUiVisible = !this.m_isUiVisible;
		this.m_uiMonster.SetVisibleHistory(this.m_isUiVisible);
		this.m_uiMonster.SetVisibleElementButton(this.m_isUiVisible);
		this.m_uiMonster.SetVisibleFloorName(this.m_isUiVisible);
		ga.SingletonMono<UiStatusBar>.instance.SetVisible(this.m_isUiVisible);
	}

	/// <summary>
	/// Hides the status bar that UpdateInitialize showed before the boot scene is requested.
	/// </summary>
	private void UpdateButtonBackBoot()
	{
		ga.SingletonMono<UiStatusBar>.instance.SetVisible(false);
		ga.SingletonMono<SceneManager>.instance.ChangeScene(SceneManager.SCENE_BOOT);
	}

	protected override void _LateUpdate()
	{
	}

	private void OnGUI()
	{
	}
}
