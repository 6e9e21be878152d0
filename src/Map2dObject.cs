/*
 * Builds and refreshes a minimap made of copies of one template tile: a pooled grid of floor tiles
 * plus separate markers for the stairs, the player, treasure boxes and enemies. Setup must run
 * first to capture the root, the map data and the template. Create then lays everything out, and
 * Update moves the player and enemy markers and reapplies the masks. Each MapData carries two mask
 * flags: the normal mask is removed as the player explores, and the abnormal mask hides cells
 * under darkness except near the player. Markers show only when the cell they stand on is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map2dObject
{
	/// <summary>
	/// Tile (x,y) sits at local (MAPTIP_INIT_X + 18x, MAPTIP_INIT_Y - 18y), so y grows downward on
	/// screen; tile (2,3) lands at (-261,-340).
	/// </summary>
	private static readonly int MAPTIP_INIT_X = -297;
	private static readonly int MAPTIP_INIT_Y = -286;
	private static readonly int MAPTIP_WIDTH  = 18;
	private static readonly int MAPTIP_HEIGHT = -18;

	/// <summary>
	/// Indexed [x,y]; allocated once in CreateMap2d and reused on later calls.
	/// </summary>
	private GameObject[,] m_miniMapObjArray;
	private GameObject m_originalMapTip;
	private GameObject m_minimapRootObj;

	private DungeonGenerationData m_dgData;
	private DungeonDataInfo.MapInfo m_mapInfo;
	private UserData m_userData;

	/// <summary>
	/// Last darkness state applied by SetMaskDarkness, used to skip repeat calls; Create resets it
	/// to false.
	/// </summary>
	private bool m_bDarkness;

	public Map2dObject()
	{
	}

	public void Setup( GameObject i_minimapRootObj )
	{
		m_minimapRootObj = i_minimapRootObj;
		m_userData       = ga.SingletonMono<GameManager>.instance.UserData;
		m_dgData         = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.GetDungeonGenerationData;	// ダンジョン生成データ取得
		m_mapInfo        = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.Map;			// マップ取得

		// The template is looked up only on the first Setup and parked at
		// AppDefine.POSITION_DISPLAY_OUT; each tile and marker is a clone of it.
		if( m_originalMapTip == null ) {
			m_originalMapTip = m_minimapRootObj.transform.FindChild( "Tips" ).gameObject;
			if( m_originalMapTip ) {
				m_originalMapTip.transform.localPosition = AppDefine.POSITION_DISPLAY_OUT;
			}
		}
	}	

	public void Create()
	{
		m_bDarkness = false;
		CreateMap2d();
		CreateStairs();
		CreatePlayer();
		CreateTreasureBox();
		CreateEnemy();
	}

	public void CreateMap2d()
	{
		int width  = m_dgData.MapWidth;		// マップの横サイズ
		int height = m_dgData.MapHeight;	// マップの縦サイズ
		// The pool is sized from the map at the first call; later calls reuse it and index it with
		// the current width and height.
		if( m_miniMapObjArray == null ) {
			m_miniMapObjArray = new GameObject[width,height];

			// オリジナルの複製
			for( int y = 0; y < height; y++ ) {
				for( int x = 0; x < width; x++ ) {
					m_miniMapObjArray[x,y] = GameObject.Instantiate( m_originalMapTip ) as GameObject;
					m_miniMapObjArray[x,y].SetActive( false );

					MoveTransformMapTip( m_minimapRootObj, m_miniMapObjArray[x,y], MAPTIP_INIT_X+MAPTIP_WIDTH*x, MAPTIP_INIT_Y+MAPTIP_HEIGHT*y );
				}
			}
		}

		// 表示
		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得
		for( int y = 0; y < height; y++ ) {
			for( int x = 0; x < width; x++ ) {

				MapData mapData = mapDataArray[x,y];
				// Cells with id NONE stay hidden; the others get the sprite for their id and then
				// take the visibility their masks give.
				if( mapData.Id == DungeonDefine.eMap2dId.NONE ) {
					m_miniMapObjArray[x,y].SetActive( false );
					continue;
				}

				GameObject obj = m_miniMapObjArray[x,y];
				obj.SetActive( true );

				string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[(int)mapData.Id];
				AppUtil.ChangeSprite( obj, spriteName );

				obj.SetActive( mapData.IsVisible() );
			}
		}
	}

	public void CreatePlayer()
	{
		GameObject obj = m_userData.Map2dObj;
		if( obj == null ) {
			obj = GameObject.Instantiate( m_originalMapTip ) as GameObject;
			m_userData.Map2dObj = obj;
		}

		// 表示
		string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[25+(int)m_userData.Direction];
		AppUtil.ChangeSprite( obj, spriteName );

		UISprite spriteObj = obj.GetComponent<UISprite>();
		spriteObj.depth    = AppDefine.DEPTH_ON_MINIMAP_PLAYER;

		MoveTransformMapTip( m_minimapRootObj, obj, MAPTIP_INIT_X+MAPTIP_WIDTH*m_userData.Position.X, MAPTIP_INIT_Y+MAPTIP_HEIGHT*m_userData.Position.Y );
	}

	public void CreateStairs()
	{
		// The stairs marker is created only once and kept on StairsData; it starts hidden, and
		// UpdateMaskStairs later shows it when its cell is visible.
		StairsDataInfo data = m_mapInfo.StairsData;
		if( data.Map2dObj == null ) {
			data.Map2dObj = GameObject.Instantiate( m_originalMapTip ) as GameObject;
		}

		GameObject obj = data.Map2dObj;

		DungeonDataInfo dataInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;
		// Index 34 when the current floor number equals the dungeon data's m_floorNum, otherwise
		// 33.
		int spriteIndex = (dataInfo.FloorNum == m_dgData.DungeonData.m_floorNum) ? 34 : 33;
		string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[spriteIndex];
		AppUtil.ChangeSprite( obj, spriteName );

		UISprite spriteObj = obj.GetComponent<UISprite>();
		spriteObj.depth    = AppDefine.DEPTH_ON_MINIMAP_STAIRS;

		MoveTransformMapTip( m_minimapRootObj, obj, MAPTIP_INIT_X+MAPTIP_WIDTH*data.Position.X, MAPTIP_INIT_Y+MAPTIP_HEIGHT*data.Position.Y );

		// 位置がマスクで見えないように
		obj.SetActive( false );
	}

	public void CreateTreasureBox()
	{
		// オリジナル複製
		List<TreasureBoxDataInfo> dataList = m_mapInfo.TresureBoxDataList;
		int dataNum = dataList.Count;
		// Each call clones a fresh marker for every treasure box and stores it on the box data;
		// the second loop then styles and positions them all.
		if( dataNum > 0 ) {
			for( int i = 0; i < dataNum; i++ ) {
				GameObject obj = GameObject.Instantiate( m_originalMapTip ) as GameObject;
				dataList[i].Map2dObj = obj;
			}
		}

		for( int i = 0; i < dataNum; i++ ) {
			GameObject obj = dataList[i].Map2dObj;

			// 表示
			string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[35];
			AppUtil.ChangeSprite( obj, spriteName );

			UISprite spriteObj = obj.GetComponent<UISprite>();
			spriteObj.depth    = AppDefine.DEPTH_ON_MINIMAP_TREASURE_BOX;

			MoveTransformMapTip( m_minimapRootObj, obj, MAPTIP_INIT_X+MAPTIP_WIDTH*dataList[i].Position.X, MAPTIP_INIT_Y+MAPTIP_HEIGHT*dataList[i].Position.Y );

			// 位置がマスクで見えないように
			obj.SetActive( false );
		}
	}

	public void CreateEnemy()
	{
		List<EnemyData> dataList = m_mapInfo.EnemyDataList;
		int dataNum = dataList.Count;
		if( dataNum > 0 ) {
			for( int i = 0; i < dataNum; i++ ) {
				CreateEnemy( i );
			}
		}
	}

	public void CreateEnemy( int i_index )
	{
		EnemyData data = m_mapInfo.EnemyDataList[i_index];
		GameObject obj = GameObject.Instantiate( m_originalMapTip ) as GameObject;
		data.Map2dObj = obj;

		{
			// 表示用
			GameObject o = data.Map2dObj;

			// Enemy sprite index is 29 + (WeakPointFrameNum - 2), e.g. 3 weak-point frames give
			// index 30; bosses use 32.
			int spriteIndex = 29+(data.WeakPointFrameNum-2);
			if( data.IsBoss ) { // ボス
				spriteIndex = 32;
			}
			string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[spriteIndex];
			AppUtil.ChangeSprite( o, spriteName );

			UISprite spriteObj = o.GetComponent<UISprite>();
			spriteObj.depth    = AppDefine.DEPTH_ON_MINIMAP_ENEMY;

			MoveTransformMapTip( m_minimapRootObj, o, MAPTIP_INIT_X+MAPTIP_WIDTH*data.Position.X, MAPTIP_INIT_Y+MAPTIP_HEIGHT*data.Position.Y );

			// 位置がマスクで見えないように
			o.SetActive( false );
		}
	}

	public void MoveTransformMapTip( GameObject i_parentObj, GameObject i_childObj, int i_x, int i_y )
	{
		// Without a parent the child is left where it is; otherwise it is reparented under the
		// minimap root, so the position below is local to that root.
		if( i_parentObj == null ) {
			return;
		}

		i_childObj.transform.parent = i_parentObj.transform;
		AppUtil.InitTransform( i_childObj );
		i_childObj.transform.localPosition = new Vector3( i_x, i_y, 0.0f );
	}

	/// <summary>
	/// With isUpdateFloor false, markers are still moved and darkness and marker visibility
	/// refreshed, but no new floor is revealed.
	/// </summary>
	public void Update( bool isUpdateFloor = true )
	{
		GameObject mapObj = m_userData.Map2dObj;
		if( mapObj != null ) {
			// 表示
			string spriteName = DungeonDefine.SPRITE_NAME_2D_MAP[25+(int)m_userData.Direction];
			AppUtil.ChangeSprite( mapObj, spriteName );
			AppUtil.InitTransform( mapObj );

			float x = MAPTIP_INIT_X+MAPTIP_WIDTH*m_userData.Position.X;
			float y = MAPTIP_INIT_Y+MAPTIP_HEIGHT*m_userData.Position.Y;
			mapObj.transform.localPosition = new Vector3( x, y, 0.0f );
		}

		List<EnemyData> eDataList = m_mapInfo.EnemyDataList;
		int eDataNum = eDataList.Count;
		for( int i = 0; i < eDataNum; i++ ) {
			EnemyData data = eDataList[i];
			GameObject obj = data.Map2dObj;
			// Dead enemies keep their marker where it was and are skipped here and in
			// UpdateMaskEnemy.
			if( data.IsDead ) {
				continue;
			}

			AppUtil.InitTransform( obj );

			float x = MAPTIP_INIT_X+MAPTIP_WIDTH*data.Position.X;
			float y = MAPTIP_INIT_Y+MAPTIP_HEIGHT*data.Position.Y;
			obj.transform.localPosition = new Vector3( x, y, 0.0f );
		}

		// Darkness is applied before the floor reveal, and marker masks come last, so they read
		// the latest cell visibility.
		UpdateMaskDarkness();
		if( isUpdateFloor ) {
			UpdateMaskFloor();
		}
		UpdateMaskStairs();
		UpdateMaskTreasureBox();
		UpdateMaskEnemy();
	}
	
	public void RemoveMask( int i_x, int i_y )
	{
		// Out-of-range coordinates are ignored, so callers may pass neighbours of edge cells.
		if( i_x < 0 || i_x >= m_dgData.MapWidth ) {
			return;
		}
		if( i_y < 0 || i_y >= m_dgData.MapHeight ) {
			return;
		}

		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得

		MapData mapData = mapDataArray[i_x,i_y];
		// NONE cells and cells already unmasked are left alone, so repeated reveals do no extra
		// work.
		if( mapData.Id == DungeonDefine.eMap2dId.NONE || !mapData.IsVisibleNormalMask ) {
			return;
		}

		mapData.IsVisibleNormalMask = false;
		m_miniMapObjArray[i_x,i_y].SetActive( mapData.IsVisible() );
	}

	public void UpdateMaskDarkness()
	{
		if( DungeonPlayerUtil.CheckAbnormal( AppDefine.ABNORMAL_STATE_ID_DARKNESS ) ) {
			// The diamond around the previous position is masked first and the one around the
			// current position unmasked second; in this order, cells in both diamonds end up
			// visible.
			SetMaskDarknessMoveRange( true, m_userData.PrevPosition.X, m_userData.PrevPosition.Y );
			SetMaskDarknessMoveRange( false, m_userData.Position.X, m_userData.Position.Y );
		}
	}
	
	private void SetMaskDarknessMoveRange( bool i_bVisible, int x, int y )
	{
		// Covers cells within Manhattan distance 2, which is 13 cells (1+3+5+3+1), minus any
		// outside the map or with id NONE; j offsets x and i offsets y.
		const int checkDistance = 2;

		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得

		MapData mapData = null;
		for( int j = -checkDistance; j <= checkDistance; j++ ) {
			for( int i = -checkDistance; i <= checkDistance; i++ ) {
				if( Mathf.Abs( j ) + Mathf.Abs( i ) > checkDistance ) {	// マンハッタン距離で設定する
					continue;
				}

				int next_x = x+j;
				int next_y = y+i;
				if( next_x < 0 || next_x >= m_dgData.MapWidth ) {
					continue;
				}
				if( next_y < 0 || next_y >= m_dgData.MapHeight ) {
					continue;
				}
				mapData = mapDataArray[next_x,next_y];
				if( mapData.Id == DungeonDefine.eMap2dId.NONE ) {
					continue;
				}
				mapData.IsVisibleAbnormalMask = i_bVisible;
				m_miniMapObjArray[next_x,next_y].SetActive( mapData.IsVisible() );
			}
		}
	}
	
	public void SetMaskDarkness( bool i_bDarkness )
	{
		// Returns early when the state is unchanged, so repeated calls do not reset the masks.
		if( m_bDarkness == i_bDarkness ) {	// 変更ない
			return;
		}
		m_bDarkness = i_bDarkness;

		int width        = m_dgData.MapWidth;
		int height       = m_dgData.MapHeight;
		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得
		// 見えない設定
		MapData mapData  = null;
		for( int y = 0; y < height; y++ ) {
			for( int x = 0; x < width; x++ ) {
				mapData = mapDataArray[x,y];
				if( mapData.Id == DungeonDefine.eMap2dId.NONE ) {
					continue;
				}
				mapData.IsVisibleAbnormalMask = i_bDarkness;
				m_miniMapObjArray[x,y].SetActive( mapData.IsVisible() );
			}
		}
		// When darkness starts, the player's surroundings are unmasked at once rather than on the
		// next Update.
		if( m_bDarkness ) {
			SetMaskDarknessMoveRange( false, m_userData.Position.X, m_userData.Position.Y );
		}

		UpdateMaskStairs();
		UpdateMaskTreasureBox();
		UpdateMaskEnemy();
	}

	public void UpdateMaskFloor()
	{
		int x = m_userData.Position.X;
		int y = m_userData.Position.Y;
		MapData mapData = m_mapInfo.MapData[x,y];

		// 通路
		if( DungeonUtil.IsPassage( mapData.Id ) ) {
			RemoveMask( x, y );
			// ドア以外(壁)かどうか
			if( mapData.SideTop != DungeonDefine.eMap3dId.DOOR ) {
				RemoveMask( x, y-1 );
			}
			if( mapData.SideRight != DungeonDefine.eMap3dId.DOOR ) {
				RemoveMask( x+1, y );
			}
			if( mapData.SideBottom != DungeonDefine.eMap3dId.DOOR ) {
				RemoveMask( x, y+1 );
			}
			if( mapData.SideLeft != DungeonDefine.eMap3dId.DOOR ) {
				RemoveMask( x-1, y );
			}
			return;
		}

		// 部屋
		if( !DungeonUtil.IsFloor( mapData.Id ) ) {
			return;
		}
		// 暗闇時は見えない
		if( mapData.IsVisibleAbnormalMask ) {
			return;
		}

		RoomDataInfo rdInfo = m_mapInfo.RoomData;
		foreach( RoomDataInfo.Data data in rdInfo.DataList ) {
			// 部屋以外(通路)かどうか
			if( data.Rect.xMin > x || data.Rect.xMax <= x ) {
				continue;
			}
			if( data.Rect.yMin > y || data.Rect.yMax <= y ) {
				continue;
			}

			// 矩形を見つける
			Rect roomRect = data.Rect;
			for( int j = (int)roomRect.yMin; j < (int)roomRect.yMax; j++ ) {
				for( int i = (int)roomRect.xMin; i < (int)roomRect.xMax; i++ ) {
					RemoveMask( i, j );
				}
			}
			break;
		}
	}
	
	private void UpdateMaskStairs()
	{
		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得

		StairsDataInfo data = m_mapInfo.StairsData;
		// The stairs marker is visible exactly when its cell is visible.
		data.Map2dObj.SetActive( mapDataArray[data.Position.X,data.Position.Y].IsVisible() );
	}

	private void UpdateMaskTreasureBox()
	{
		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得

		List<TreasureBoxDataInfo> dataList = m_mapInfo.TresureBoxDataList;
		int dataNum = dataList.Count;
		for( int i = 0; i < dataNum; i++ ) {
			TreasureBoxDataInfo data = dataList[i];
			// Opened boxes are skipped, so their marker keeps whatever state it already has.
			if( data.IsOpen ) {
				continue;
			}

			bool isVisible = mapDataArray[data.Position.X,data.Position.Y].IsVisible();
			data.Map2dObj.SetActive( isVisible );
		}
	}

	private void UpdateMaskEnemy()
	{
		MapData[,] mapDataArray = m_mapInfo.MapData;	// マップデータ配列取得

		List<EnemyData> dataList = m_mapInfo.EnemyDataList;
		int dataNum = dataList.Count;
		for( int i = 0; i < dataNum; i++ ) {
			EnemyData data = dataList[i];
			if( data.IsDead ) {
				continue;
			}

			bool isVisible = mapDataArray[data.Position.X,data.Position.Y].IsVisible();
			data.Map2dObj.SetActive( isVisible );
		}
	}
}
