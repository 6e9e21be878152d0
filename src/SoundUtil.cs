/*
 * Static shortcuts that send named sound requests to the SoundManager singleton. Button, dialog
 * and jingle sounds go to fixed AppDefine channels, so a new sound there replaces the one still
 * playing, while footsteps and the door sound use the manager's rotating channels. The BGM helpers
 * map onto BgmStart, BgmStop, BgmPause and the mute calls, so BGM changes follow the manager's
 * queue-and-fade rules.
 */
using UnityEngine;
using System;

// サウンド簡易関数
public class SoundUtil
{
	//-----------------------------------------------
	/*!
	  * @brief	ボタンSE
	  */
	//-----------------------------------------------
	public static void RequestClickButton()
	{
		// Click and cancel share SOUND_BUTTON_SE_CH, so either one cuts off the other.
		ga.SingletonMono<SoundManager>.instance.SeRequest( AppDefine.SOUND_BUTTON_SE_CH, AppDefine.SOUND_SE_CODE_CLICK );
	}

	//-----------------------------------------------
	/*!
	  * @brief	キャンセルボタンSE
	  */	
	//-----------------------------------------------
	public static void RequestCancelButton()
	{
		ga.SingletonMono<SoundManager>.instance.SeRequest( AppDefine.SOUND_BUTTON_SE_CH, AppDefine.SOUND_SE_CODE_CANCEL );
	}
		
	// ダイアログ
	public static void RequestOpenDialog()
	{
		// Dialog and error-dialog sounds share SOUND_DIALOG_SE_CH in the same way.
		ga.SingletonMono<SoundManager>.instance.SeRequest( AppDefine.SOUND_DIALOG_SE_CH, "se_004" );
	}
	
	public static void RequestOpenErrorDialog()
	{
		ga.SingletonMono<SoundManager>.instance.SeRequest( AppDefine.SOUND_DIALOG_SE_CH, "se_005" );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief	足音
	  */
	//-----------------------------------------------
	public static void RequestDungeonMove()
	{
		// The upper bound is exclusive, so rand runs from 0 to 11999: 0–3999 keeps se_006,
		// 4000–7999 picks se_049 and 8000–11999 picks se_050, one third each; for example, rand
		// 9100 gives se_050.
		int rand = UnityEngine.Random.Range( 0, 12000 );
		string seCode = "se_006";
		
		if( rand >= 4000 && rand < 8000 ){
			seCode = "se_049";
		}else if( rand >= 8000 && rand < 12000 ){
			seCode = "se_050";
		}
		
		// Auto channel selection lets quick steps overlap instead of cutting each other off.
		SoundUtil.RequestSe( seCode, false );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief	扉SE
	  */
	//-----------------------------------------------
	public static void RequestDungeonDoor()
	{
		SoundUtil.RequestSe( "se_007G4", false );
	}

	//-----------------------------------------------
	/*!
	  * @brief BGM
	  */
	//-----------------------------------------------
	public static void RequestDungeonBgm()
	{
		// If another BGM is playing, this only queues bgm_003, which starts after a StopBgm fade.
		SoundUtil.RequestBgm( "bgm_003" );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief BGM
	  */
	//-----------------------------------------------
	public static void RequestHomeBgm()
	{
		// Same queueing rule as RequestDungeonBgm.
		SoundUtil.RequestBgm( "bgm_002" );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief ジングル
	  */
	//-----------------------------------------------
	public static void RequestJingle( string i_code )
	{
		// All jingles share one channel, so a new jingle restarts it with the new clip.
		ga.SingletonMono<SoundManager>.instance.SeRequest( AppDefine.SOUND_JINGLE_CH, i_code );
	}

	//-----------------------------------------------
	/*!
	  * @brief	指定チャンネルSE再生
	  */
	//-----------------------------------------------
	public static void RequestSe( int i_ch, string i_code, bool i_bLoop = false )
	{
		// i_ch indexes the manager's source array, so it must lie between 0 and SE_SOURCE_MAX − 1.
		ga.SingletonMono<SoundManager>.instance.SeRequest( i_ch, i_code, i_bLoop );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief	自動でチャンネルを選択する
	  */
	//-----------------------------------------------
	public static void RequestSe( string i_code, bool i_bLoop = false )
	{
		ga.SingletonMono<SoundManager>.instance.SeRequest( i_code, i_bLoop );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief	SEすべて停止
	  */
	//-----------------------------------------------	
	public static void StopSe()
	{
		// Stops fixed and rotating channels alike; BGM is not affected.
		ga.SingletonMono<SoundManager>.instance.SeStopAll();
	}

	//-----------------------------------------------
	/*!
	  * @brief	BGM再生
	  */
	//-----------------------------------------------
	public static void RequestBgm( string i_code )
	{
		ga.SingletonMono<SoundManager>.instance.BgmStart( i_code );
	}

	//-----------------------------------------------
	/*!
	  * @brief BGM停止
	  */
	//-----------------------------------------------
	public static void StopBgm()
	{
		// Starts a one-second fade rather than stopping at once, and a call made during a fade is
		// ignored.
		ga.SingletonMono<SoundManager>.instance.BgmStop();
	}

	//-----------------------------------------------
	/*!
	  * @brief BGMポーズ
	  */
	//-----------------------------------------------
	public static void PauseBgm()
	{
		// After a pause isPlaying is false, so the next RequestBgm starts its code from the
		// beginning instead of resuming.
		ga.SingletonMono<SoundManager>.instance.BgmPause();
	}
	
		
	//-----------------------------------------------
	/*!
	  * @brief BGMミュート
	  */
	//-----------------------------------------------
	public static void MuteBgm( bool flag )
	{
		ga.SingletonMono<SoundManager>.instance.BgmMute( flag );
	}
	
	//-----------------------------------------------
	/*!
	  * @brief SEミュート
	  */
	//-----------------------------------------------
	public static void MuteSe( bool flag )
	{
		ga.SingletonMono<SoundManager>.instance.SeMute( flag );
	}
}
