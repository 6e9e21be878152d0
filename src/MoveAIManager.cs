/*
 * Runs the enemy turns on a dungeon floor. Setup builds an AI collision map from the floor map,
 * wraps each living enemy with its distance to the player, links each enemy's AI back to this
 * manager, and runs a first turn. Each Update resets all AIs, recomputes Manhattan distances to
 * the player and sorts enemies nearest first. It then keeps calling every AI's Update until all of
 * them report IsAction. SetupEnemyPop does the same for one newly added enemy, without sorting.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveAIManager
{

	//-------------------------------------
	// 敵の行動AI管理用データクラス
	//-------------------------------------
	public class EnemyDataEx
	{
		/// <summary>
		/// Manhattan distance to the player, set by Update and SetupEnemyPop. AddEnemyDataEx starts
		/// it at 0.
		/// </summary>
		public int		m_distance;		// EnemyDataとの距離
		public EnemyData	m_data;			// 敵データクラス		
	
		// コンストラクタ
		public EnemyDataEx( int i_distance, EnemyData i_data )
		{
			m_distance = i_distance;
			m_data		= i_data;
		}
	}
	//--------------------------------------

	// メンバ
	private List<MoveAIManager.EnemyDataEx>		m_enemyDataExList;	// 敵の行動AI管理用データクラスリスト
	private DungeonDataInfo				m_dungeonDataInfo;	
	private DungeonManager				m_dungeonManager;
	private UserData						m_userData;		// プレイヤーのデータ
	// AIのMapデータ
	private MapData[,]					m_moveAIMapData;

	//--------------------------------------
	// コンストラクタ
	public MoveAIManager()
	{
	
	}
	//--------------------------------------
	
	//--------------------------------------
	// Setup
	public void Setup( DungeonManager i_dungeonManager, DungeonDataInfo i_dungeonDataInfo )
	{
		m_dungeonDataInfo		= i_dungeonDataInfo;
		m_dungeonManager		= i_dungeonManager;
		// The player comes from the global game manager, so Update measures all distances against
		// that player's position.
		m_userData				= GameManager.instance.UserData;

		// AIのMapDataを作成
		CreateMoveAIMap();
		
		// 敵データクラスリスト作成
		if ( m_enemyDataExList == null )
		{
			m_enemyDataExList = new List<MoveAIManager.EnemyDataEx>();
		}
		// リセット
		m_enemyDataExList.Clear();
		
		// 敵情報をEnemyDataExに設定する
		List<EnemyData> enemyDataList = i_dungeonDataInfo.Map.EnemyDataList;
		// AddEnemyDataEx drops dead enemies, so this list can end up shorter than the map's enemy
		// list.
		foreach( EnemyData enemyData in enemyDataList )
		{
			AddEnemyDataEx( enemyData );
		}
		
		// 敵データにAIを設定（敵データにAIIDからAIを設定）
		foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
		{
	 		// AI setup runs only after the list is complete, so each AI receives its own wrapper
	 		// and this manager.
	 		enemyDataEx.m_data.MoveAI.Setup( this, enemyDataEx );
		}

		// 更新
		Update();
	}
	//--------------------------------------
	
	//--------------------------------------
	// AIのMapデータを作成
	private void CreateMoveAIMap()
	{
		// DungeonGenerationData
		DungeonGenerationData dungeonGenerationData = m_dungeonDataInfo.GetDungeonGenerationData;
		
		int	w = dungeonGenerationData.MapWidth;
		int h = dungeonGenerationData.MapHeight;

		// 作成
		if ( m_moveAIMapData == null )
		{
			// The array is allocated once, at the map size of the first Setup. Later calls keep it
			// and only refresh its contents.
			m_moveAIMapData = new MapData[w,h];
			for ( int x = 0; x < w; x++ )
			{
				for ( int y = 0; y < h; y++ )
				{
					m_moveAIMapData[x,y] = new MapData();
				}
			}
		}
		
		// MapDataを取得し、値を設定する
		UpdateMoveAIMap();
	}
	
	//--------------------------------------
	// AIのMapデータを更新
	private void UpdateMoveAIMap()
	{
		// DungeonGenerationData
		DungeonGenerationData	dungeonGenerationData = m_dungeonDataInfo.GetDungeonGenerationData;
		int						w					= dungeonGenerationData.MapWidth;
		int						h					= dungeonGenerationData.MapHeight;

		// MapData 取得	
		MapData[,]				mapData				= m_dungeonDataInfo.Map.MapData;

		// Each cell is copied from the floor map first, so the wall edits below sit on top of
		// fresh data.
		for ( int x = 0; x < w; x++ )
		{
			for ( int y = 0; y < h; y++ )
			{
				m_moveAIMapData[x,y].SetData( mapData[x,y] );
			}
		}
		// 宝箱は未開封の場合、壁判定をいれる
		List<TreasureBoxDataInfo> treasureBoxDataInfoList = m_dungeonDataInfo.Map.TresureBoxDataList;
		foreach ( TreasureBoxDataInfo treasureBoxDataInfoList_ in treasureBoxDataInfoList )
		{
			// Opened boxes are skipped, which leaves their neighbours' sides as the floor map has
			// them.
			if ( treasureBoxDataInfoList_.IsOpen == true )
			{
				continue;			
			}	
			UpdateMoveAIMap( treasureBoxDataInfoList_.Position, true );
		}
		
		// 階段に壁判定いれる（モンスターは階段に近づかない設計）
		StairsDataInfo stairsDataInfo = m_dungeonDataInfo.Map.StairsData;
		// The stairs are always walled off in the AI map, so enemies route around them.
		UpdateMoveAIMap( stairsDataInfo.Position, true );
	}
	//--------------------------------------
	
	//--------------------------------------
	// AIのMapデータを更新(上下左右のデータを更新する)
	// i_data : 更新する場所
	// i_wall : trueなら壁を設定(default = false)
	public void UpdateMoveAIMap( PositionData i_data, bool i_wall = false )
	{
		// Walls go on the facing sides of the four neighbours, so none of them can step into
		// i_data. Example: (5,5) sets (5,4).SideBottom, (5,6).SideTop, (4,5).SideRight and
		// (6,5).SideLeft. No index is bounds-checked, so i_data needs a neighbour on every side.
		if ( i_wall == true )
		{
			m_moveAIMapData[i_data.X, i_data.Y - 1].SideBottom = DungeonDefine.eMap3dId.WALL;
			m_moveAIMapData[i_data.X, i_data.Y + 1].SideTop		= DungeonDefine.eMap3dId.WALL;
			m_moveAIMapData[i_data.X - 1, i_data.Y].SideRight	= DungeonDefine.eMap3dId.WALL;
			m_moveAIMapData[i_data.X + 1, i_data.Y].SideLeft	= DungeonDefine.eMap3dId.WALL;
		}
		else
		{
			// Otherwise the four neighbours are restored from the floor map, which undoes an
			// earlier wall edit around that cell.
			MapData[,]				mapData				= m_dungeonDataInfo.Map.MapData;
			m_moveAIMapData[i_data.X, i_data.Y - 1].SetData( mapData[i_data.X, i_data.Y - 1] );
			m_moveAIMapData[i_data.X, i_data.Y + 1].SetData( mapData[i_data.X, i_data.Y + 1]	 );
			m_moveAIMapData[i_data.X - 1, i_data.Y].SetData( mapData[i_data.X - 1, i_data.Y]	 );
			m_moveAIMapData[i_data.X + 1, i_data.Y].SetData( mapData[i_data.X + 1,i_data.Y]	);
		}
	}
	//--------------------------------------

	//--------------------------------------
	// 更新
	public void Update()
	{
		// 敵全員の行動が終了状態にする
		foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
		{
			// Resetting first clears each AI's IsAction, so the loop below waits for every enemy
			// to act again.
			enemyDataEx.m_data.MoveAI.ResetTurn();
		}
		
		// プレイヤーデータ情報の取得
		EnemyData		enemyData		= null;
		PositionData	playerPosition	= m_userData.Position;
		
		// 全エネミーとプレイヤーの距離を求める
		foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
		{
			enemyData = enemyDataEx.m_data;
			// Example: an enemy at (3,7) and the player at (5,4) give |3-5| + |7-4| = 5.
			enemyDataEx.m_distance = Mathf.Abs( enemyData.Position.X - playerPosition.X ) + Mathf.Abs( enemyData.Position.Y - playerPosition.Y );
		}
		
		// 敵情報を距離ごとにソートしてだす
		SortOrderDistance();
		
		// まだ行動していない敵がいるかぎり、すべての敵に行動を促す
		while ( true )
		{
			// Nearest enemies update first in every pass. Whole passes repeat until no AI has
			// IsAction false, so an AI that never sets it keeps this loop running.
			foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
			{
				enemyDataEx.m_data.MoveAI.Update();
			}
			
			bool isEnd = true;
			foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
			{
				if ( enemyDataEx.m_data.MoveAI.IsAction == false )
				{
					isEnd = false;
					break;
				}
			}
			if ( isEnd == true ) break;
		}
	}
	//--------------------------------------

	//--------------------------------------
	// セットアップエネミーポップ (出現タイミング・飛び降りタイミング用）
	// 敵を1体追加して、順番を更新して、すぐAIの行動がしたい場合
	// i_ed : 現在のセットアップされている敵情報
	public void SetupEnemyPop( EnemyData i_ed )
	{
		// EnemyDataExを追加
		AddEnemyDataEx( i_ed );

		// EnemyDataExを取得※リフレクションとか使わずにソート処理いらない方法
		List<MoveAIManager.EnemyDataEx>		enemyDataExList	= GetEnemyDataExList();
		// AddEnemyDataEx appends, so the newest wrapper is the last element and no sort is needed
		// to find it.
		MoveAIManager.EnemyDataEx 			enemyDataEx		= enemyDataExList[ enemyDataExList.Count - 1 ];

		// 敵データにAIを設定（敵データにAIIDからAIを設定）
 		enemyDataEx.m_data.MoveAI.Setup( this, enemyDataEx );

		// 敵の行動が終了状態にする
		enemyDataEx.m_data.MoveAI.ResetTurn();

		// プレイヤーデータ情報の取得
		EnemyData		enemyData		= enemyDataEx.m_data;
		PositionData	playerPosition	= m_userData.Position;
			
		// 距離を計算を求める
		enemyDataEx.m_distance = Mathf.Abs( enemyData.Position.X - playerPosition.X ) + Mathf.Abs( enemyData.Position.Y - playerPosition.Y );

		// Only this enemy's AI is driven here, repeatedly, until it sets IsAction. It stays at the
		// end of the list until the next Update sorts again.
		while ( true )
		{
			// 行動途中も１ターン分行動する
			enemyDataEx.m_data.MoveAI.Update();

			if( enemyDataEx.m_data.MoveAI.IsAction == true )
			{
				break;
			}
		}
	}
	
	//--------------------------------------
	// 敵データを距離ごとにソート
	public void SortOrderDistance()
	{
		// Sorts ascending, nearest first. List.Sort is not stable, so enemies at equal distance
		// may change order between turns.
		m_enemyDataExList.Sort( delegate( EnemyDataEx a, EnemyDataEx b ) { return a.m_distance - b.m_distance; } );
	}
  	//-------------------------------------
  
  	//-------------------------------------
  	// EnemyDataExを外す
  	// i_enemyData : 消す敵データ
  	public void RemoveEnemyDataEx( EnemyData i_enemyData )
   	{
		// Find returns null when no wrapper matches, and removing null leaves the list unchanged.
		MoveAIManager.EnemyDataEx enemyDataEx = m_enemyDataExList.Find( p => p.m_data == i_enemyData );
		m_enemyDataExList.Remove( enemyDataEx );
  	}
	//------------------------------------
	
  	//-------------------------------------
  	// EnemyDataExを追加
  	// i_enemyData : 追加する敵データ
  	public void AddEnemyDataEx( EnemyData i_enemyData )
   	{
		// 死んでいる場合は追加しない
		if ( i_enemyData.IsDead == true )
		{
			return;
		}
		// The distance starts at 0 and is filled in by Update or SetupEnemyPop.
		m_enemyDataExList.Add( new EnemyDataEx( 0, i_enemyData ) );
  	}
  	//-------------------------------------
  	
	//-------------------------------------
	// EnemyDataExListを取得
	public List<MoveAIManager.EnemyDataEx> GetEnemyDataExList()
	{
		return m_enemyDataExList;	
	}
	//-------------------------------------
	
	//-------------------------------------
  	// Managerを取得
	public DungeonDataInfo GetDungeonDataInfo()
	{
		return m_dungeonDataInfo;
	}
	
  	public DungeonManager GetDungeonManager()
	{
		return m_dungeonManager;
	}
		
		
	//-------------------------------------
	// AIのMapDataを取得
	public MapData[,] GetMoveAIMapData() 
	{
		// Returns the live array, so AI classes that hold it see later UpdateMoveAIMap edits.
		return m_moveAIMapData;
	}
	//-------------------------------------

}
