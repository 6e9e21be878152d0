/*
 * Owns every sound source: one BGM AudioSource and SE_SOURCE_MAX sound-effect sources, all added
 * to this object in initializeSingleton. Sound effects play on a caller-chosen channel or on the
 * next one of a rotating range, and their clips are cached after the first Resources load. BGM
 * changes go through SoundVolumeCtrl: BgmStop starts a one-second fade, Update applies the fading
 * volume each frame and, at zero, stops the track and starts any code BgmStart queued.
 * OnApplicationPause unloads the track on pause and restarts it at the saved position on resume.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// サウンドマネージャ
/// </summary>
public class SoundManager : ga.SingletonMono<SoundManager>
{		
	/// <summary>
	/// Sixteen SE channels; the rotation uses indices 8 to 15, leaving the lower ones to callers
	/// that name a channel.
	/// </summary>
	public enum SoundConstValue
	{
		SE_SOURCE_MAX	= 16,
		SE_AUTO_CH_INDEX_START	= 8,
	}
	
	/// <summary>
	/// Lookup is by AudioClip.name, so a cache hit needs the loaded asset's name to equal the
	/// requested code.
	/// </summary>
	List<AudioClip> m_seClipList = new List<AudioClip>();
	
	AudioSource[] m_se_source = new AudioSource[(int)SoundConstValue.SE_SOURCE_MAX];
	AudioSource m_bgm_source = null;
	private int m_autoSeChIndex = 8;
	
	/// <summary>
	/// Playback position captured on app pause and used as the restart time on resume.
	/// </summary>
	private float m_bgmPlayTime = 0.0f;
	
	// 停止時
	private string m_bgm_code = string.Empty;
	// 次に流れる
	private string m_bgm_code_next = string.Empty;
	// BGMボリューム制御
	SoundVolumeCtrl m_bgmVolCtrl = new SoundVolumeCtrl();
	
	/// <summary>
	/// True between an app pause and its resume.
	/// </summary>
	private bool m_bAppPause = false;
	
	public void SeRequest( int i_ch, string i_code, bool i_bLoop = false )
	{
		// Sources exist only after initializeSingleton, so a request made before then is dropped.
		if( m_se_source[i_ch] == null ){
			return;
		}

		// ロード
		var seClip = m_seClipList.Find( p=>p.name == i_code );
		if( seClip == null ){
			// Only clips that load are cached; a failed load is tried again on the next request
			// for that code.
			seClip = Resources.Load( "Sound/" + i_code ) as AudioClip;
			if( seClip != null ){
				m_seClipList.Add( seClip );
			}
		}

		m_se_source[i_ch].clip = seClip;
		m_se_source[i_ch].loop = i_bLoop;
		// Volume is reset to 1 on every request, and assigning a new clip to a busy channel cuts
		// off what it was playing.
		m_se_source[i_ch].volume = 1.0f;
		m_se_source[i_ch].Play();
	}
	
	public void SeRequest( string i_code, bool i_bLoop = false )
	{
		// Round-robin over channels 8 to 15: with the index at 15 the sound plays on 15, the index
		// becomes 16, which reaches SE_SOURCE_MAX, so the next call uses 8.
		SeRequest( m_autoSeChIndex, i_code, i_bLoop );
		m_autoSeChIndex++;
		if( m_autoSeChIndex >= (int)SoundConstValue.SE_SOURCE_MAX ){
			m_autoSeChIndex = (int)SoundConstValue.SE_AUTO_CH_INDEX_START;
		}
	}
	
	// SE指定チャンネル中止
	public void SeStop( int i_ch )
	{
		m_se_source[i_ch].Stop();
	}
	
	// SE全チャンネル中止
	public void SeStopAll()
	{
		for( int i = 0; i < (int)SoundConstValue.SE_SOURCE_MAX; i++ ){
			if( m_se_source[i].isPlaying ){			// 修正20130731
				m_se_source[i].Stop();
			}
		}
	}
	
	public void BgmPause()
	{
		if( m_bgm_source.isPlaying ){
			// Pause keeps clip and position, but isPlaying becomes false, so a later BgmStart
			// loads its code afresh from time 0.
			m_bgm_source.Pause();
		}
	}
	
	public void BgmStop()
	{
		if( m_bgmVolCtrl.IsUpdate() ){	// フェードアウト中なら何もしない
			return;
		}
		
		if( m_bgm_source.isPlaying ){
			// BGMフェードアウト
			m_bgmVolCtrl.Start( 1.0f, 0.0f, 1.0f );
		}
	}
	
	//-----------------------------------------------
	/*!
	  * BGM再生開始
	  */
	//-----------------------------------------------
	public void BgmStart( string i_code )
	{
		if( m_bgm_source == null ){
			return;
		}
		
		// A silent source starts the new track at once; while a track plays, a different code is
		// only queued and plays after a BgmStop fade reaches zero, and asking for the playing code
		// does nothing.
		if( !m_bgm_source.isPlaying ){
			BgmForceStart( i_code );
		}else{
			if( m_bgm_code != i_code ){
				m_bgm_code_next = i_code;
			}
		}
	}
	
	//-----------------------------------------------
	/*!
	  * BGM強制スタート
	  */
	//-----------------------------------------------
	private void BgmForceStart( string i_code, float i_volume = 1.0f, float i_time = 0.0f )
	{
		// BGM clips are not cached; each start reloads from Resources, and m_bgm_code keeps the
		// code so a resume after pause can reload it.
		m_bgm_source.clip = Resources.Load( "Sound/" + i_code ) as AudioClip;
		m_bgm_source.loop = true;
		m_bgm_source.volume = i_volume;
		m_bgm_source.time = i_time;
		m_bgm_source.Play();
		
		m_bgm_code = i_code;
	}
	
	//-----------------------------------------------
	/*!
	  * BGM強制ストップ
	  */
	//-----------------------------------------------
	private void BgmForceStop()
	{
		m_bgm_source.Stop();
		m_bgm_source.clip = null;
		// Clearing the clip first lets UnloadUnusedAssets release the stopped track.
		Resources.UnloadUnusedAssets();
	}

	//-----------------------------------------------
	/*!
	  * ミュート
	  */
	//-----------------------------------------------
	public void SoundMute( bool flag )
	{
		m_bgm_source.mute = flag;
		for( int i = 0; i < (int)SoundConstValue.SE_SOURCE_MAX; i++ ){
			m_se_source[i].mute = flag;
		}
	}
	
	public void BgmMute( bool flag )
	{
		m_bgm_source.mute = flag;
	}
	
	public void SeMute( bool flag )
	{
		for( int i = 0; i < (int)SoundConstValue.SE_SOURCE_MAX; i++ ){
			m_se_source[i].mute = flag;
		}
	}
	
	public void PlaySoundEffect( string sSoundName )
	{
	}

	private void Update()
	{
		// Nothing to do without a clip, which covers the time after BgmForceStop and during an app
		// pause.
		if( m_bgm_source.clip == null ){
			return;
		}
		
		if( m_bgmVolCtrl.IsUpdate() ){
			m_bgmVolCtrl.Update();
			
			// Example: a 1-to-0 fade 0.25 s in gives volume 0.75; on the frame the elapsed time
			// reaches 1 s the controller clamps and returns 0.
			float bgmVol = m_bgmVolCtrl.Volume();
			m_bgm_source.volume = bgmVol;
			
			// フェードアウト終了から次のBGM切り替え
			if( bgmVol <= 0.0f ){
				BgmForceStop();
				if( !m_bgm_code_next.Equals( string.Empty ) ){
					// The source has just been stopped, so BgmStart takes its immediate-start
					// branch for the queued code.
					BgmStart( m_bgm_code_next );
					m_bgm_code_next = string.Empty; 
				}
			}
		}
	}
	
	//-----------------------------------------------
	/*!
	  * アプリケーションポーズ
	  */
	//-----------------------------------------------
	private void OnApplicationPause( bool pauseStatus )
	{
		// A pause clears the clip, so the m_bAppPause test is what lets the matching resume get
		// past this return.
		if( m_bgm_source.clip == null && !m_bAppPause ){
			return;
		}
		
		if( pauseStatus ){
			m_bgmPlayTime = m_bgm_source.time;	// 曲の途中から再開
			BgmForceStop();			// 停止
			
			m_bAppPause = true;
			
		}else{			
			// 音量を制御中ならそっち優先
			float bgmVol = 1.0f;
			// A fade in progress resumes at its current volume, and Update keeps advancing it from
			// there once the clip is back.
			if( m_bgmVolCtrl.IsUpdate() ){
				bgmVol = m_bgmVolCtrl.Volume();
			}
			BgmForceStart( m_bgm_code, bgmVol, m_bgmPlayTime );
			
			m_bAppPause = false;		
		}
	}

	protected override void initializeSingleton()
	{
		// Also puts the rotating SE index at the start of its range.
		m_autoSeChIndex = (int)SoundConstValue.SE_AUTO_CH_INDEX_START;
		
		m_bgm_source = base.gameObject.AddComponent<AudioSource>();

		for( int i = 0; i < (int)SoundConstValue.SE_SOURCE_MAX; i++ ){
			m_se_source[i] = base.gameObject.AddComponent<AudioSource>();
		}
	}
    
    //-----------------------------------------------
    /*!
	  * @brief	サウンド音量制御クラス
	  */
    //-----------------------------------------------
    private class SoundVolumeCtrl
    {
	    public enum State
	    {
	      WAIT = 0
	    , UPDATE
		}

    	private State m_state;
    	
    	// 開始ボリューム
    	private float m_startVol;
    	// 終了ボリューム
    	private float m_targetVol;
    	
    	// 経過時間
    	private float m_passedTime;
    	// フェード時間
    	private float m_targetTime;
    	
    	//-----------------------------------------------
    	/*!
	      * 開始
		  */
		//-----------------------------------------------
    	public void Start( float i_startVol, float i_targetVol, float i_targetTime )
    	{
    		// Restarts from zero elapsed time even if a fade is already running.
    		m_state = State.UPDATE;
    		m_startVol = i_startVol;
    		m_targetVol = i_targetVol;
    		
    		m_passedTime = 0.0f;
    		m_targetTime = i_targetTime;
    	}
    	
    	//-----------------------------------------------
    	/*!
	      * 更新
		  */
		//-----------------------------------------------
    	public void Update()
    	{
    		if( m_state == State.WAIT ){
    			return;
    		}
    		
    		// Clamping at the target time makes Volume return exactly the target on the final
    		// frame, when the state drops to WAIT.
    		m_passedTime += Time.deltaTime;
    		if( m_passedTime >= m_targetTime ){
    			m_passedTime = m_targetTime;
    			
    			m_state = State.WAIT;
    		}
    			
    	}
    	
    	//-----------------------------------------------
    	/*!
		  * ボリュームを取得
	      */
		//-----------------------------------------------
    	public float Volume()
    	{    		
    		// Linear interpolation on the elapsed fraction: start 1, target 0, 0.4 s of 1 s gives
    		// 1 + (0 − 1) × 0.4 = 0.6.
    		return ( m_startVol + ( m_targetVol - m_startVol ) * ( m_passedTime / m_targetTime ) );
    	}
    	
    	//-----------------------------------------------
    	/*!
	      * 更新中か？
		  */
		//-----------------------------------------------
    	public bool IsUpdate()
    	{
    		return ( m_state == State.UPDATE ? true : false );
    	}
    }
}
