/*
 * Measures wall-clock time with DateTime.Now from the last call to Play. Reset is the same as
 * Play, and Stop only changes what IsPlay reports; GetTimeSpan always measures from the last Play
 * to now.
 */
using UnityEngine;
using System;

public class StopWatch
{
	private enum eState
	{
		STOP
	,	PLAY
	};
	eState m_state  = eState.STOP;
	
	/// <summary>
	/// Holds the default DateTime until the first Play, so calling GetTimeSpan earlier returns a
	/// very large span.
	/// </summary>
	private DateTime	m_startDateTime;
	private DateTime	m_passedTime;
	
	
	//---------------------------------------------------
	/*!
	  * @brief	開始
	  */
	//---------------------------------------------------
	public void Play()
	{
		// A second call restarts timing from now.
		m_startDateTime = DateTime.Now;
		m_state			= eState.PLAY;
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	時間リセット
	  */
	//---------------------------------------------------
	public void Reset()
	{
		Play();
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	停止
	  */
	//---------------------------------------------------
	public void Stop()
	{
		m_state = eState.STOP;
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	経過時間取得
	  */
	//---------------------------------------------------
	public TimeSpan GetTimeSpan()
	{
		// Uses the local clock, so a change to the system time shifts the result.
		return( DateTime.Now.Subtract( m_startDateTime ) );
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	開始時間取得
	  */
	//---------------------------------------------------
	public DateTime GetStartDateTime()
	{
		return( m_startDateTime );
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	動作しているか判定
	  */
	//---------------------------------------------------
	public bool IsPlay()
	{
		return( m_state == eState.PLAY );
	}
}
