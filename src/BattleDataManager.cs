/*
 * Scores the player's rune color deck against a randomly built enemy deck and keeps the battle
 * state in a BattleData object that lives in GameManager's dungeon info. GenerateEnemyDeck fills
 * the enemy deck with one color per weak point. SetUserDeck adds player colors until IsEndSetDeck
 * is true. CheckDeck then counts exact hits and misplaced grazes, records them in a BattleHistory
 * and flags a full hit. Setup must run before any property is used, because every property except
 * WeakPointNum reads through m_data.
 */
using System.Collections.Generic;
using UnityEngine;

// バトルデータ
public class BattleData
{
	// 戦闘フラグ
	public bool m_bBattle;
	// 自分が先制かあちらさんが先制か
	public bool m_bPreemptiveAttack;
	/// <summary>
	/// Set by CheckDeck when every position matched; cleared again by ClearAll.
	/// </summary>
	public bool m_isHitAll;

	public int m_state;
	public int m_step;
	public int m_param1;
	public int m_battleTurnNum;

	public List<int> m_userDeck;
	public List<int> m_enemyDeck;
	public List<BattleHistory> m_battleHistoryList;
}





// バトルの情報を管理するクラス
public class BattleDataManager
{
	/// <summary>
	/// Not owned here: Setup points it at the dungeon info's BattleData, so every property write
	/// changes that shared object.
	/// </summary>
	private BattleData m_data;
	/// <summary>
	/// Latest entry built by CheckDeck; the same object is also added to History.
	/// </summary>
	private BattleHistory m_battleHistory;
	// 敵の弱点の数
	private int m_weakPointNum;



	public BattleData GetBattleData { get { return m_data; } }

	//HITALLか否か
	public bool IsHitAll
	{
		get { return m_data.m_isHitAll; }
		set { m_data.m_isHitAll = value; }
	}
	// 戦闘フラグ
	public bool IsBattle
	{
		get { return m_data.m_bBattle; }
		set { m_data.m_bBattle = value; }
	}

	// 先制攻撃フラグ
	public bool IsPreemitiveAttack
	{
		get { return m_data.m_bPreemptiveAttack; }
		set { m_data.m_bPreemptiveAttack = value; }
	}

	// 戦闘ステート
	public int State
	{
		get { return m_data.m_state; }
		set { m_data.m_state = value; }
	}

	public int Step
	{
		get { return m_data.m_step; }
		set { m_data.m_step = value; }
	}

	public int Param1
	{
		get { return m_data.m_param1; }
		set { m_data.m_param1 = value; }
	}

	// 経過ターン数
	public int BattleTurnNum
	{
		get { return m_data.m_battleTurnNum; }
		set { m_data.m_battleTurnNum = value; }
	}

	public List<int> UserDeck
	{
		get { return m_data.m_userDeck; }
		set { m_data.m_userDeck = value; }
	}

	public List<int> EnemyDeck
	{
		get { return m_data.m_enemyDeck; }
		set { m_data.m_enemyDeck = value; }
	}

	public List<BattleHistory> History
	{
		get { return m_data.m_battleHistoryList; }
		set { m_data.m_battleHistoryList = value; }
	}

	// 弱点の数
	public int WeakPointNum
	{
		// Stored in this manager and not in BattleData, so it is not part of the shared data that
		// Setup picks up again.
		get { return m_weakPointNum; }
		set { m_weakPointNum = value; }
	}



	// 初期セットアップ
	public void Setup()
	{
		m_data =  GameManager.instance.DungeonDataInfo.BattleData;

		// If a battle is already flagged, the stored decks and history are left untouched.
		// Otherwise any missing list is created and everything is reset.
		if( m_data.m_bBattle )
		{
			return;
		}

		if( m_data.m_battleHistoryList == null )
		{
			m_data.m_battleHistoryList = new List<BattleHistory>();
		}
		if( m_data.m_userDeck == null )
		{
			m_data.m_userDeck = new List<int>();
		}
		if( m_data.m_enemyDeck == null )
		{
			m_data.m_enemyDeck = new List<int>();
		}

		// 各種データクリア
		ClearAll();
	}

	// 各種データクリア
	public void ClearAll()
	{
		// Needs all three lists to be non-null, which Setup ensures before it calls this.
		UserDeck.Clear();
		EnemyDeck.Clear();
		History.Clear();
		IsBattle			= false;
		IsPreemitiveAttack	= false;
		IsHitAll			= false;
		State				= 0;
		Step				= 0;
		Param1				= 0;
		WeakPointNum		= 0;
		BattleTurnNum		= 0;
	}

	// 色追加
	public void SetUserDeck( int i_runeColorId )
	{
		if( UserDeck == null )
		{
			return;
		}

		// A color is added only while the deck is shorter than the weak point count, so with 3
		// weak points a fourth call is ignored.
		if( WeakPointNum > UserDeck.Count )
		{
			UserDeck.Add( i_runeColorId );
		}
	}

	public List<int> GetUserDeck()
	{
		if( UserDeck == null )
		{
			return null;
		}

		return UserDeck;
	}

	public List<int> GetEnemyDeck()
	{
		if( EnemyDeck == null )
		{
			return null;
		}

		return EnemyDeck;
	}

	// Deck入力完了判定
	public bool IsEndSetDeck()
	{
		Debug.Log( "weakpointNum:" + WeakPointNum + "UserDeck.Count:" + UserDeck.Count );
		// 敵の弱点の数と自分の選んだ列の数が一緒だったらOK
		if( WeakPointNum == UserDeck.Count )
		{
			return true;
		}

		return false;
	}

	// UserのDeck
	// フィーバーをオンにしているのでDeckを強引に上書き
	public void SetFever()
	{
		// Appends every enemy color to the user deck. If the user deck starts empty, the two decks
		// become equal and CheckDeck counts a hit at every position.
		foreach( int val in EnemyDeck )
		{
			UserDeck.Add( val );
		}
	}

	// EnemyのDeckを自動で作る
	public void GenerateEnemyDeck( EnemyData i_enemyData )
	{
		MonsterWeakPointTableData.Param enemyWeakPointParam = i_enemyData.WeakPointTableParam;

		// 弱点の数
		WeakPointNum = i_enemyData.WeakPointFrameNum;

		int colorNum = AppDefine.RUNE_COLOR_NUM;
		// 弱点の数だけColorを入れていく
		for( int i = 0; i < WeakPointNum; i++ )
		{
			// Random.Range with ints excludes the upper bound, so val is a weak point table column
			// from 0 to RUNE_COLOR_NUM-1. The same color can be drawn more than once.
			int val = Random.Range( 0 , colorNum );
			EnemyDeck.Add( enemyWeakPointParam.m_weakPoint[val] );
		}

		// debug用
		string debug = "deck:";
		foreach( int val in EnemyDeck )
		{
			debug += val;
		}
		Debug.Log( debug );
	}

	public void CheckDeck()
	{
		// あたり(加算数)と縦にあってて赤色(掠り)の数(加算数)
		int hit = 0;
		int graze = 0;

		// Both decks must hold at least WeakPointNum entries, or the indexing below throws.
		int deckNum = WeakPointNum;

		// 同じ位置で色の判定できてるかチェック
		// // UserのDeck(RuneColorData.Id)
		// // EnemyのDeck(WeakPoint)
		bool[] hitFlg = new bool[WeakPointNum];
		bool[] grazeFlg = new bool[WeakPointNum];
		for( int index = 0; index < deckNum; index++ )
		{
			// 同じ
			if( EnemyDeck[index] == UserDeck[index] )
			{
				// あたりの数が増える
				hit += 1;

				hitFlg[index] = true;
			}
		}

		// ゴリ押し斜め
		for( int enemyIndex = 0; enemyIndex < deckNum; enemyIndex++ )
		{
			// hitフラグが立っていたら飛ばす
			if( hitFlg[enemyIndex] )
			{
				continue;
			}

			// Each unmatched enemy position takes the first user position that is neither hit nor
			// grazed and has the same color, so a user color counts for at most one graze.
			// Example: enemy 1,2,3 against user 1,3,2 gives one hit at position 0. Enemy 2 then
			// grazes user position 2 and enemy 3 grazes user position 1, so graze is 2.
			for( int userIndex = 0; userIndex < deckNum; userIndex++ )
			{
				// hitフラグが立っていたら飛ばす
				if( hitFlg[userIndex] )
				{
					continue;
				}
				// すでにユーザーのDeckのIndexが掠りの条件を満たしていたら飛ばす
				if( grazeFlg[userIndex] )
				{
					continue;
				}

				// 違った時に同じだったら
				if( EnemyDeck[enemyIndex] == UserDeck[userIndex] )
				{
					// 掠りの数が増える
					graze += 1;

					// 掠りのフラグを立てる
					grazeFlg[userIndex] = true;

					break;
				}
			}
		}

		// history
		m_battleHistory = new BattleHistory();
		// Set copies the deck values, so later changes to UserDeck do not alter the stored
		// history.
		m_battleHistory.Set( UserDeck , hit , graze );

		History.Add( m_battleHistory );



		// A full hit sets IsHitAll and adds one to the dungeon's fever count. Only ClearAll resets
		// the flag.
		if( hit == WeakPointNum )
		{
			IsHitAll = true;
			// 全部当たったらフィーバー回数増やす
			GameManager.instance.DungeonDataInfo.FeverNum += 1;
		}

		// debug用
		string deck = "hit:" + m_battleHistory.GetHitNum + " graze:" + m_battleHistory.GetGrazeNum + " deck:";
		List<int> deckList = m_battleHistory.GetDeck;
		foreach( int val in deckList )
		{
			deck += val;
		}

		Debug.Log( deck );
	}
}
