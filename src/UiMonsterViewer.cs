/*
 * Finds parts of a dungeon viewer scene by hierarchy path and shows a chosen enemy's picture, name
 * and display tuning. Initialize caches the roots that the visibility toggles and GetButtonArray
 * read; each toggle does nothing while its object is missing. SetUpEnemy swaps the atlas and
 * sprite, then applies position, scale, pivot and animation from the monster display data. It also
 * records the enemy that OutPutDataToConsole later logs.
 */
using UnityEngine;
using ga;

/// <summary>
/// モンスタービューワー
/// </summary>
public class UiMonsterViewer 
{
	// ルートオブジェクト
	private GameObject	m_root			= null;
	private GameObject	m_history		= null;
	private GameObject	m_elementRoot	= null;
	private GameObject	m_viewrButtonRoot	= null;
	
	private GameObject	m_monsterRoot			= null;	// モンスタールート
	private GameObject	m_monster	 			= null;	// モンスター画像
	private GameObject	m_monsterAtlas			= null;	// 切り替え用
	private GameObject	m_monsterInfomation			= null;	// モンスター情報
	
	private GameObject		m_floorNameLabel	= null;

	private EnemyData		m_enemyData	= null;

	private CommonButton[]	m_buttonArray	= null;
		
		// ボタンオブジェクト名
	private string[]	ButtonObjNameArray	= new string[]{ "ButtonNext", "ButtonPrev", "ButtonUI", "ButtonBackBoot" };
	
	// 初期化
	public void Initialize( )
	{

		m_root			= GameObject.Find( "UiDungeon_Viewer/panel/Battle" );
		m_history		= m_root.transform.FindChild( "Parts/History" ).gameObject;
		m_elementRoot	= m_root.transform.FindChild( "Parts/Button" ).gameObject;
		m_monsterRoot	= m_root.transform.FindChild( "Monster" ).gameObject;
		
		m_viewrButtonRoot = GameObject.Find( "UiDungeon_Viewer/panel/UiTop/ButtonRoot" );
		
		int len = ButtonObjNameArray.Length;
		m_buttonArray	= new CommonButton[len];
		for( int i=0; i<len; i++ )
		{
			m_buttonArray[i]	= m_viewrButtonRoot.transform.FindChild( ButtonObjNameArray[i] ).GetComponent<CommonButton>();
		}
		
		m_floorNameLabel	= GameObject.Find( "UiDungeon_Viewer/panel/Move/Parts/FloorNo" );
	}
	
	// ヒストリーの表示・非表示
	public void SetVisibleHistory( bool i_isVisible )
	{
		if( m_history == null ){ return; }
		
		m_history.SetActive( i_isVisible );
	}	
	
		// エレメント
	public void SetVisibleElementButton( bool i_isVisible )
	{
		if( m_elementRoot == null ){ return; }
		
		m_elementRoot.SetActive( i_isVisible );
	}		
		
		// モンスター
	public void SetVisibleMonster( bool i_isVisible )
	{
		if( m_monsterRoot == null ){ return; }
		
		m_monsterRoot.SetActive( i_isVisible );
	}
	
	// フロア名
	public void SetVisibleFloorName( bool i_isVisible )
	{
		if( m_floorNameLabel	== null ){ return; }
		m_floorNameLabel.SetActive( i_isVisible );
	}
		
	
	
	/// <summary>
	/// ボタン配列の取得
	/// </summary>
	/// <returns> ボタン配列 </returns>
	public CommonButton[] GetButtonArray()
	{
		return m_buttonArray;
	}
	
	/// <summary>
	/// モンスター表示
	/// </summary>
	/// <param name="i_enemyData"> モンスターデータ </param>
	public void SetUpEnemy( EnemyData i_enemyData )
	{
		// 古いモンスター画像の破棄
		if( m_monsterAtlas != null ){ ResourceManager.instance.Destory( m_monsterAtlas ); }
		// The previous atlas is handed to ResourceManager and the field cleared before unloading
		// unused assets, so no stale reference to the old image remains.
		m_monsterAtlas = null;
		ResourceManager.instance.UnloadUnusedAssets();

		// The picture and information objects are searched for only on the first call, then cached
		// in their fields and reused.
		if( m_monster == null ){ m_monster = GameObject.Find("Monster/MonsterNull/MonsterPicture");}
		m_monster.SetActive(true);
		
		m_enemyData	= i_enemyData;

			
		string	imageName = i_enemyData.BaseParam.m_imageName;
			// モンスター画像変更
		AppUtil.ChangeAtlas( out m_monsterAtlas, m_monster, imageName );
		AppUtil.ChangeSprite( m_monster, imageName );

			
		// モンスター情報
		if( m_monsterInfomation == null ){ m_monsterInfomation = GameObject.Find("Monster/EnemyHp"); }
		m_monsterInfomation.SetActive( true );
		
		GameObject	nameRoot	= m_monsterInfomation.transform.FindChild( "EnemyName" ).gameObject;
		if( nameRoot != null )
		{
			// モンスター名
			nameRoot.transform.GetComponent<UILabel>().text	= i_enemyData.BaseParam.m_name;
		}
		
			// モンスターデータ表示情報
		MonsterDisplayData.Param monsterDispData = MonsterDataManager.instance.GetMonsterDisplayData( i_enemyData.BaseParam.m_id );

		// Without display data for this id, the position, scale, pivot and animation stay as the
		// previous monster left them.
		if( monsterDispData != null )
		{
			UISprite sprite = m_monster.transform.GetComponent<UISprite>();
			// Pivot id 0 selects the centre pivot, and any other value selects the bottom pivot.
			sprite.pivot = (monsterDispData.m_pivotId == 0 )? UIWidget.Pivot.Center: UIWidget.Pivot.Bottom;
			m_monster.transform.localPosition = new Vector3( monsterDispData.m_positionX, monsterDispData.m_positionY, 0 );
			m_monster.transform.localScale = new Vector3( monsterDispData.m_scale, monsterDispData.m_scale, 0 );
			
			// Playback is stopped and reinitialised before Setup, so the previous monster's
			// animation state is reset before the new parameters take effect.
			MonsterAnimation	anime	= m_monster.transform.GetComponent<MonsterAnimation>();
			anime.Stop();
			anime.Initialize();
			anime.Setup( monsterDispData );
			anime.Play();
			anime.enabled	= true;
		}
	}
	
	/// <summary>
	/// コンソールに出力
	/// </summary>
	public void OutPutDataToConsole()
	{
		// Returns early until SetUpEnemy has found the picture; the log header reads m_enemyData,
		// which that call sets.
		if( m_monster == null ){ return;}

		string	output	= string.Format( "--- ID[{0}] Name[{1}] ---", m_enemyData.BaseParam.m_id, m_enemyData.BaseParam.m_name );

		output += m_monster.transform.GetComponent<MonsterAnimation>().AddOutPutConsoleData();
		
		
		UISprite sprite 	= m_monster.transform.GetComponent<UISprite>();
		// Centre prints as 0 and anything else as 1, the same encoding SetUpEnemy reads from
		// m_pivotId.
		int		pivot		= ( sprite.pivot == UIWidget.Pivot.Center )? 0: 1;
		output 	= output + "基点:" + pivot;
		
		Debug.Log( output );
	}
}
