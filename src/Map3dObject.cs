/*
 * Builds and refreshes the 3D dungeon view from the current floor's map data, which is held by the
 * game manager. Setup must run first, because it caches the user data, the dungeon info and the
 * "Map3d" and "Parts" scene objects that every later method dereferences. Create then applies the
 * floor's texture and lights, finds the player, and places the stairs, the treasure boxes, the
 * enemies and a width-by-height grid of cube cells. Every placed object maps grid x to world x and
 * grid y to negative world z. Afterwards, the Update methods show or hide objects by the
 * visibility of their cell, and the Lerp and Slerp methods start movement interpolation.
 */
using UnityEngine;
using System.Collections.Generic;

// 3Dマップ上に配置するオブジェクトを管理する.
public class Map3dObject
{
	// ルートオブジェクト.
	GameObject m_map3dRootObj = null;
	// パーツオブジェクトたちの親となるオブジェクト.
	GameObject m_modelPartsRootObj = null;

	// プレイヤーオブジェクト.
	private GameObject m_playerObj = null;
	// ダンジョンキューブボックスのルートオブジェクト.
	GameObject m_cubeBoxRootObj = null;
	// ダンジョンキューブボックスオブジェクト.
	GameObject m_cubeBoxObj = null;
	// 宝箱のルートオブジェクト.
	GameObject m_treasureBoxRootObj = null;
	// 宝箱オブジェクト.
	GameObject m_treasureBoxObj = null;
	// 敵のルートオブジェクト.
	GameObject m_enemyRootObj = null;
	// 敵オブジェクト.
	GameObject m_enemyObj = null;
	// ダンジョンキューブボックスオブジェクトの配列.
	GameObject[,] m_map3dObjArray = null;
	// ドアUV配列.
	Vector2[] m_doorUV = null;
	// ウォールUV配列.
	Vector2[] m_wallUV = null;

	/// <summary>
	/// Cached by Setup; Create and every Update method read these without null checks.
	/// </summary>
	DungeonDataInfo m_dd = null;
	DungeonGenerationData m_dgData = null;
	DungeonDataInfo.MapInfo m_mapInfo = null;
	UserData m_userData = null;

	// コンストラクタ.
	public Map3dObject()
	{
	}
	
	// 初期化
	public void Setup()
	{
		m_userData = GameManager.instance.UserData;
		m_dd = GameManager.instance.DungeonDataInfo;
		m_dgData = m_dd.GetDungeonGenerationData;
		m_mapInfo = m_dd.Map;
		// Each lookup runs only while the field is still null, so repeated Setup calls keep the
		// first objects found.
		if (m_map3dRootObj == null)
		{
			m_map3dRootObj = GameObject.Find("Map3d");
		}
		if (m_modelPartsRootObj == null)
		{
			// The Parts child holds the template models (stairs, treasure box, monster, dungeon
			// cube) that the create methods reuse or copy.
			m_modelPartsRootObj = m_map3dRootObj.transform.FindChild("Parts").gameObject;
		}
	}

	// ダンジョン生成.
	public void Create()
	{
		Settings();
		CreatePlayer();
		CreateStairs();
		CreateTreasureBox();
		CreateEnemy();
		CreateMap3d();
	}
	
	// 各オブジェクトの設定.
	void Settings()
	{
		DungeonFloorData.Param floorData = m_dgData.DungeonFloorData;
		// テクスチャを差し替える.
		DungeonUtil.ChagneDungeonModelTexture(floorData.m_textureId);
		// アンビエントライトの色を差し替える.
		DungeonUtil.ChangeAmbientLightColor(floorData.m_ambientLightId);
		// ポイントライトの色を差し替える.
		DungeonUtil.ChangePointLightColor(floorData.m_pointLightId);		
	}
	
	// 主人公の生成.
	void CreatePlayer()
	{
		// 主人公.
		if (m_playerObj == null)
		{
			m_playerObj = GameObject.Find("Player");
		}
	}
	
	// 階段生成.
	void CreateStairs()
	{
		// This StairsDataInfo is shared with UpdateStairs, which later toggles the Map3dObj
		// assigned here.
		StairsDataInfo stairsData = m_mapInfo.StairsData;
		// 最上階かどうかで上がるか降りるか階段種類を変える.
		GameObject mapStairsObj = m_modelPartsRootObj.transform.FindChild( "MdlStairs" ).gameObject;
		GameObject mapStairsEndObj = m_modelPartsRootObj.transform.FindChild( "MdlStairsEnd" ).gameObject;
		// The stairs are not copied; both templates are hidden so that only the chosen one can
		// appear. The chosen one is moved in place.
		mapStairsObj.SetActive(false);
		mapStairsEndObj.SetActive(false);
		// On the last floor the end model is used. For example, floor 5 of a 5-floor dungeon picks
		// MdlStairsEnd.
		if (m_dd.FloorNum == m_dd.GetDungeonGenerationData.DungeonData.m_floorNum)
		{
			stairsData.Map3dObj = mapStairsEndObj;
		}
		else
		{
			stairsData.Map3dObj = mapStairsObj;
		}
		stairsData.Map3dObj.SetActive(true);
		// Keeps the template's height and maps the grid position: stairs at (3,4) go to (3, y,
		// -4). The object is hidden again next, until UpdateStairs finds its cell visible.
		stairsData.Map3dObj.transform.position = new Vector3( stairsData.Position.X, stairsData.Map3dObj.transform.position.y, -stairsData.Position.Y );
		stairsData.Map3dObj.SetActive(false);
	}

	// 宝箱生成.
	void CreateTreasureBox()
	{
		List<TreasureBoxDataInfo> treasureBoxDataList = m_mapInfo.TresureBoxDataList;
		// With no boxes it returns before the lookups, so the root and template fields stay null
		// until a floor that has boxes.
		if (treasureBoxDataList.Count <= 0)
		{
			return;
		}
		if (m_treasureBoxRootObj == null)
		{
			m_treasureBoxRootObj = m_map3dRootObj.transform.FindChild("TreadureBoxRoot").gameObject;
		}
		if (m_treasureBoxObj == null)
		{
			m_treasureBoxObj = m_modelPartsRootObj.transform.FindChild("TreasureBoxObj").gameObject;
			if (m_treasureBoxObj)
			{
				// The template is moved off-screen, so the uncopied original is not seen among the
				// placed boxes.
				m_treasureBoxObj.transform.localPosition = AppDefine.POSITION_DISPLAY_OUT;
			}
		}
		foreach (TreasureBoxDataInfo treasureBoxData in treasureBoxDataList)
		{
			GameObject newObj = Object.Instantiate(m_treasureBoxObj) as GameObject;
			treasureBoxData.Map3dObj = newObj;
			// Children start hidden; UpdateTreasureBox reveals them once the box's cell is
			// visible.
			foreach (Transform childTrans in newObj.transform)
			{
				childTrans.gameObject.SetActive(false);
			}
			MoveTransMap3d(m_treasureBoxRootObj, newObj, treasureBoxData.Position.X, treasureBoxData.Position.Y);
		}
	}
	
	// ダンジョンキューブボックス生成.
	void CreateMap3d()
	{
		if (m_cubeBoxRootObj == null)
		{
			m_cubeBoxRootObj = m_map3dRootObj.transform.FindChild("CubeBoxRoot").gameObject;
		}
		
		if (m_cubeBoxObj == null)
		{
			m_cubeBoxObj = m_modelPartsRootObj.transform.FindChild("MdlDungeon").gameObject;
			if (m_cubeBoxObj)
			{
				m_cubeBoxObj.transform.localPosition = AppDefine.POSITION_DISPLAY_OUT;
			}
		}
		
		int width = m_dgData.MapWidth;
		int height = m_dgData.MapHeight;
		
		// The grid of cube copies is built only on the first call; later calls reuse it and only
		// re-toggle cells and walls.
		if (m_map3dObjArray == null)
		{
			m_map3dObjArray = new GameObject[width, height];
			for (int y = 0; y < height; ++y) 
			{
				for (int x = 0; x < width; ++x)
				{
					// Each cell gets its own copy. It starts inactive and is parented at (x, 0,
					// -y).
					m_map3dObjArray[x, y] = Object.Instantiate(m_cubeBoxObj) as GameObject;
					m_map3dObjArray[x, y].SetActive(false);
					
					// 親の設定.
					MoveTransMap3d(m_cubeBoxRootObj, m_map3dObjArray[x, y], x, y);
				}
			}
		}
		
		GameObject upWallObj = null;
		GameObject downWallObj = null;
		GameObject rightWallObj = null;
		GameObject leftWallObj = null;
		
		MapData[,] mapData = m_mapInfo.MapData;
		for (int y = 0; y < height; ++y) 
		{
			for (int x = 0; x < width; ++x)
			{
				MapData data = mapData[x, y];
				// A cell whose Id casts to 0 has its cube hidden, and its wall pieces are left as
				// they were.
				if(0 == (int)data.Id)
				{
					m_map3dObjArray[x, y].SetActive(false);
					continue;
				}
				
				GameObject obj = m_map3dObjArray[x, y];
				obj.SetActive(true);
				
				// As written, the "south" child follows SideTop, "north" follows SideBottom,
				// "east" follows SideLeft and "west" follows SideRight.
				upWallObj    = obj.transform.FindChild("south").gameObject;
				downWallObj  = obj.transform.FindChild("north").gameObject;
				rightWallObj = obj.transform.FindChild("east").gameObject;
				// In the next four lines, a wall piece is shown only when its side is DOOR or
				// WALL. The UV swaps below then pick the door or wall texture region for the
				// pieces that are shown.
				leftWallObj  = obj.transform.FindChild("west").gameObject;
				
				// 初期化.
				upWallObj.SetActive(data.SideTop == DungeonDefine.eMap3dId.DOOR || data.SideTop == DungeonDefine.eMap3dId.WALL);
				downWallObj.SetActive(data.SideBottom == DungeonDefine.eMap3dId.DOOR || data.SideBottom == DungeonDefine.eMap3dId.WALL);
				rightWallObj.SetActive(data.SideLeft == DungeonDefine.eMap3dId.DOOR || data.SideLeft == DungeonDefine.eMap3dId.WALL);
				leftWallObj.SetActive(data.SideRight == DungeonDefine.eMap3dId.DOOR || data.SideRight == DungeonDefine.eMap3dId.WALL);

				// 上ドア.
				if(DungeonDefine.eMap3dId.DOOR == data.SideTop) 
				{
					ChangeUVDoor(upWallObj);
				}
				else if(DungeonDefine.eMap3dId.WALL == data.SideTop) 
				{
					ChangeUVWall(upWallObj);
				}
				
				// 下ドア.
				if(DungeonDefine.eMap3dId.DOOR == data.SideBottom) 
				{
					ChangeUVDoor(downWallObj);
				}
				else if(DungeonDefine.eMap3dId.WALL == data.SideBottom) 
				{
					ChangeUVWall(downWallObj);
				}
				
				// 右ドア.
				if(DungeonDefine.eMap3dId.DOOR == data.SideLeft) 
				{
					ChangeUVDoor(rightWallObj);
				}
				else if(DungeonDefine.eMap3dId.WALL == data.SideLeft) 
				{
					ChangeUVWall(rightWallObj);
				}
				
				// 左ドア.
				if(DungeonDefine.eMap3dId.DOOR == data.SideRight) 
				{
					ChangeUVDoor(leftWallObj);
				}
				else if(DungeonDefine.eMap3dId.WALL == data.SideRight) 
				{
					ChangeUVWall(leftWallObj);
				}
			}
		}
	}
	
	// 敵生成.
	void CreateEnemy()
	{	
		List<EnemyData> enemyDataList = m_mapInfo.EnemyDataList;

		if (m_enemyRootObj == null)
		{
			m_enemyRootObj = m_map3dRootObj.transform.FindChild("EnemyRoot").gameObject;
		}
		if (m_enemyObj == null)
		{
			m_enemyObj = m_modelPartsRootObj.transform.FindChild("MonsterObj").gameObject;
			if (m_enemyObj)
			{
				m_enemyObj.transform.localPosition = AppDefine.POSITION_DISPLAY_OUT;
			}
		}

		// CreateEnemy(int) is public, but it relies on the template and root objects having been
		// found above first.
		int size = enemyDataList.Count;
		for (int i = 0; i < size; ++i)
		{
			// 個々のEnemyを生成する.
			CreateEnemy(i);
		}
	}

	// 個々のEnemyを生成する.
	public void CreateEnemy(int i_index)
	{
		// EnemyDataのインデックスから、m_enemyObjをインスタンス
		GameObject newObj = Object.Instantiate(m_enemyObj) as GameObject;
		// Live enemies keep an active root with hidden children, which UpdateEnemy reveals. A dead
		// enemy's root is deactivated instead, and that also excludes it from UpdateMove3dObject
		// and IsMove3dObject.
		foreach (Transform childTrans in newObj.transform)
		{
			childTrans.gameObject.SetActive(false);
		}
		EnemyData data = m_mapInfo.EnemyDataList[i_index];
		// 親の設定.
		data.Map3dObj = newObj;
		if (data.IsDead)
		{
			data.Map3dObj.SetActive(false);
		}
		MoveTransMap3d(m_enemyRootObj, newObj, data.Position.X, data.Position.Y);
	}
	
	// 位置，親の設定.
	void MoveTransMap3d(GameObject i_parentObj, GameObject i_childObj, int i_x, int i_y)
	{
		// With a null parent, the child is neither reparented nor moved.
		if (i_parentObj == null)
		{
			return;
		}
		i_childObj.transform.parent = i_parentObj.transform;
		// One world unit per cell: grid (2,5) becomes local (2, 0, -5).
		i_childObj.transform.localPosition = new Vector3( 1.0f * i_x, 0.0f, -1.0f * i_y );
	}

	// ドアのUVを変更する.
	void ChangeUVDoor(GameObject i_gameObj)
	{
		// The array is built once and shared by every door. It covers the texture region u 0.5 to
		// 1, v 0.5 to 1. A UV array's length must match the mesh's vertex count, so these meshes
		// are expected to have four vertices.
		if(null == m_doorUV)
		{
			m_doorUV = new Vector2[4];
			m_doorUV[0] = new Vector2(1.0f, 0.5f);
			m_doorUV[1] = new Vector2(0.5f, 1.0f);
			m_doorUV[2] = new Vector2(0.5f, 0.5f);
			m_doorUV[3] = new Vector2(1.0f, 1.0f);
		}
		MeshFilter m_meshFilter = i_gameObj.GetComponent<MeshFilter>();
		// Reading MeshFilter.mesh gives this object its own mesh instance, so changing its UVs
		// does not alter other cells.
		m_meshFilter.mesh.uv  = m_doorUV;
	}
	
	// ウォールのUVを変更する.
	void ChangeUVWall(GameObject i_gameObj)
	{
		if (null == m_wallUV)
		{
			// The wall region is u 0 to 0.5, v 0.5 to 1, beside the door region.
			m_wallUV = new Vector2[4];
			m_wallUV[0] = new Vector2(0.5f, 0.5f);
			m_wallUV[1] = new Vector2(0.0f, 1.0f);
			m_wallUV[2] = new Vector2(0.0f, 0.5f);
			m_wallUV[3] = new Vector2(0.5f, 1.0f);
		}
		MeshFilter m_meshFilter = i_gameObj.GetComponent<MeshFilter>();
		m_meshFilter.mesh.uv  = m_wallUV;
	}
	
	// 更新.
	public void Update()
	{
		// The player is not handled here; UpdatePlayer snaps it separately.
		UpdateStairs();
		UpdateTreasureBox();
		UpdateEnemy();
	}
	
	// プレイヤー.
	public void UpdatePlayer()
	{
		if (m_playerObj == null)
		{
			return;
		}

		float x = 1.0f * m_userData.Position.X;
		float y = 0;
		float z = -1.0f * m_userData.Position.Y;
		Vector3 pos = new Vector3(x, y, z);
		float rot = (float)360/4;
		Quaternion quat= new Quaternion();
		// Each direction step is 90 degrees of yaw, so a Direction of 2 faces 180 degrees.
		quat.eulerAngles = new Vector3( 0, rot * (int)m_userData.Direction, 0 );
		m_playerObj.transform.localPosition = pos;
		m_playerObj.transform.localRotation = quat;
	}
	
	// 敵の更新.
	public void UpdateEnemy()
	{
		MapData[,] mapData = m_mapInfo.MapData;
		List<EnemyData> enemyDataList = m_mapInfo.EnemyDataList;
		foreach (EnemyData data in enemyDataList)
		{
			if (data.IsDead)
			{
				continue;
			}

			// The position is used directly as an array index, so it must lie inside the map. Only
			// the children are toggled, so a hidden live enemy keeps an active root and still
			// receives movement updates.
			bool isActive = mapData[data.Position.X, data.Position.Y].IsVisible();

			// 子もSetActiveしてあげないと逝かれぽよ.
			foreach (Transform childTrans in data.Map3dObj.transform)
			{
				childTrans.gameObject.SetActive(isActive);
			}
		}
	}
	
	// 宝箱更新.
	public void UpdateTreasureBox()
	{
		MapData[,] mapData = m_mapInfo.MapData;
		List<TreasureBoxDataInfo> treasureBoxDataList = m_mapInfo.TresureBoxDataList;
		foreach (TreasureBoxDataInfo data in treasureBoxDataList)
		{
			// An opened box is skipped, so its children keep their last state.
			if (data.IsOpen)
			{
				continue;
			}
			bool isActive = mapData[data.Position.X, data.Position.Y].IsVisible();
			
			// 子もSetActiveしてあげないと逝かれぽよ.
			foreach (Transform childTrans in data.Map3dObj.transform)
			{
				childTrans.gameObject.SetActive(isActive);
			}
		}
	}
	
	// 階段更新.
	public void UpdateStairs()
	{
		MapData[,] mapData = m_mapInfo.MapData;
		StairsDataInfo data = m_mapInfo.StairsData;
		bool isActive = mapData[data.Position.X, data.Position.Y].IsVisible();
		// Unlike boxes and enemies, the stairs toggle their root object.
		data.Map3dObj.SetActive(isActive);
	}
	
	// プレイヤーとモンスターの座標を更新.
	public void UpdateMove3dObject()
	{
		// One frame's delta is passed to the player and to each enemy whose root is active.
		float deltaTime = Time.deltaTime;
		if (m_playerObj)
		{
			m_playerObj.GetComponent<MoveObjectPlayer>()._Update(deltaTime);
		}

		List<EnemyData> enemyDataList = m_mapInfo.EnemyDataList;
		foreach (EnemyData data in enemyDataList)
		{
			if (data.Map3dObj.activeSelf == false)
			{
				continue;
			}

			data.Map3dObj.GetComponent<MoveObjectEnemy>()._Update(deltaTime);
		}
	}

	// プレイヤーとモンスターの座標を更新中か.
	public bool IsMove3dObject()
	{
		// Returns true as soon as the player or any active enemy is still interpolating.
		if (m_playerObj && m_playerObj.GetComponent<MoveObjectPlayer>().IsMove())
		{
			return true;
		}
		List<EnemyData> enemyDataList = m_mapInfo.EnemyDataList;
		foreach (EnemyData data in enemyDataList)
		{
			if (data.Map3dObj.activeSelf == false)
			{
				continue;
			}
			if (data.Map3dObj.GetComponent<MoveObjectEnemy>().IsMove())
			{
				return true;
			}
		}
		return false;
	}

	// 向きの補間を開始する.
	public void UpdateSLerpPlayer(DungeonDefine.eDirectionFlick i_flickId)
	{
		if (m_playerObj == null)
		{
			return;
		}
		// 切り捨てにより0.1度多くまわってしまうことがあるので対策.
		float roundDownRotY = Mathf.Floor(m_playerObj.transform.localRotation.eulerAngles.y);
		if (i_flickId == DungeonDefine.eDirectionFlick.LEFT)
		{
			roundDownRotY += 90.0f;
		}
		else if (i_flickId == DungeonDefine.eDirectionFlick.RIGHT)
		{
			// There is no lower wrap: RIGHT from 0 gives -90, which Quaternion.Euler treats the
			// same as 270.
			roundDownRotY -= 90.0f;
		}
		else if (i_flickId == DungeonDefine.eDirectionFlick.DOWN)
		{
			roundDownRotY += 180.0f;
		}
		else if (i_flickId == DungeonDefine.eDirectionFlick.NONE)
		{
			// NONE ignores the current yaw and snaps to the stored direction, for example
			// Direction 3 gives 270.
			roundDownRotY = 90.0f * (int)m_userData.Direction;
		}
		if (roundDownRotY >= 360.0f)
		{
			roundDownRotY -= 360.0f;
		}

		// The start is the floored current yaw plus 0.01 degrees, and the input repeat flag is
		// passed through to the mover.
		m_playerObj.GetComponent<MoveObjectPlayer>().StartSlerpRotation( Quaternion.Euler( 0, Mathf.Floor(m_playerObj.transform.localRotation.eulerAngles.y)+0.01f, 0 ), Quaternion.Euler( 0, roundDownRotY, 0 ), 
			ga.InputManager.instance.inputData.isRepeat);
	}

	// 座標の補間を開始する.
	public void UpdateLerpPlayer()
	{
		if (m_playerObj == null)
		{
			return;
		}
		
		float x = 1.0f * m_userData.Position.X;
		float y = 0;
		float z = -1.0f * m_userData.Position.Y;
		
		// Interpolates from the current local position to the grid target. The target uses the
		// same mapping as UpdatePlayer, so (4,1) gives (4, 0, -1).
		m_playerObj.GetComponent<MoveObjectPlayer>().StartLerpPosition(
			m_playerObj.transform.localPosition, 
			new Vector3(x, y, z), 
			ga.InputManager.instance.inputData.isRepeat,
			false);
	}

	// 座標の補間を開始する.
	public void UpdateLerpEnemy()
	{
		// These are per-axis scales applied to each enemy's grid position below.
		float x = 1.0f;
		float y = 0;
		float z = -1.0f;

		List<EnemyData> enemyDataList = m_mapInfo.EnemyDataList;
		for (int i = 0, length = enemyDataList.Count; i < length; ++i)
		{
			EnemyData data = enemyDataList[i];
			
			// Every enemy in the list gets a lerp started; there is no IsDead or active check
			// here.
			data.Map3dObj.GetComponent<MoveObjectEnemy>().StartLerpPosition(
				data.Map3dObj.transform.localPosition, 
				new Vector3(x * data.Position.X, y, z * data.Position.Y), 
				ga.InputManager.instance.inputData.isRepeat);
		}
	}
}

// Map2d,3d兼用で使うステータス.
public class MapData
{
	// オブジェクト番号(ワープや転移の座標のために使う).
	private DungeonDefine.eMap2dId m_id;
	/// <summary>
	/// Holds the cell's 2D id; Map3dObject treats a value casting to 0 as a cell with no cube.
	/// </summary>
	public DungeonDefine.eMap2dId Id
	{
		set{ m_id = value; }
		get{ return m_id; }
	}
	
	// 壁の状態.
	private DungeonDefine.eMap3dId m_sideTop;
	public DungeonDefine.eMap3dId SideTop
	{
		set{ m_sideTop = value; }
		get{ return m_sideTop; }
	}
	private DungeonDefine.eMap3dId m_sideBottom;
	public DungeonDefine.eMap3dId SideBottom
	{
		set{ m_sideBottom = value; }
		get{ return m_sideBottom; }
	}
	private DungeonDefine.eMap3dId m_sideLeft;
	public DungeonDefine.eMap3dId SideLeft
	{
		set{ m_sideLeft = value; }
		get{ return m_sideLeft; }
	}
	private DungeonDefine.eMap3dId m_sideRight;
	public DungeonDefine.eMap3dId SideRight
	{
		set{ m_sideRight = value; }
		get{ return m_sideRight; }
	}
	
	// 非表示状態.
	// 通常時のマップマスク.
	private bool m_bVisibleNormalMask;
	public bool IsVisibleNormalMask
	{
		set{ m_bVisibleNormalMask = value; }
		get{ return m_bVisibleNormalMask; }
	}
	
	// 状態異常時のマップマスク.
	private bool m_bVisibleAbnormalMask = false;
	public bool IsVisibleAbnormalMask
	{
		set{ m_bVisibleAbnormalMask = value; }
		get{ return m_bVisibleAbnormalMask; }
	}

	/// <summary>
	/// A reset cell has every side NONE and the normal mask set, so IsVisible reports false until
	/// the mask is cleared.
	/// </summary>
	public void initialize()
	{
		Id = DungeonDefine.eMap2dId.NONE;
		SideTop = SideBottom = SideLeft = SideRight = DungeonDefine.eMap3dId.NONE;
		IsVisibleNormalMask = true;
		IsVisibleAbnormalMask = false;
	}
	
	// 点満の代入は時々ボコるっぽいので回避.(クローンコピペで)
	public void SetData(MapData i_mapData)
	{
		// Copies all seven values field by field, so the two cells share no reference.
		Id = i_mapData.Id;
		SideTop = i_mapData.SideTop;
		SideBottom = i_mapData.SideBottom;
		SideLeft = i_mapData.SideLeft;
		SideRight = i_mapData.SideRight;
		IsVisibleNormalMask = i_mapData.IsVisibleNormalMask;
		IsVisibleAbnormalMask = i_mapData.IsVisibleAbnormalMask;
	}
	
	// どちらかのマスクが立っていたら描画しない.
	public bool IsVisible()
	{
		// The cell is visible only when both masks are false; if either one is true, it is hidden.
		return !(IsVisibleNormalMask || IsVisibleAbnormalMask);
	}
}
