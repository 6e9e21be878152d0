/*
 * Keeps a running date and time that moves forward with a stopwatch, and reports its weekday as an
 * index with Monday as 0. Play fixes a base time and starts the stopwatch. The base time is either
 * the given value or the stopwatch's own start time. Each _Update then sets the current time to
 * the base plus the elapsed ticks, until Stop clears the running flag.
 */
using System;
using UnityEngine;

public class DayOfWeekTimer : BaseMonoBehaviour
{
	//--------------------------------
	// メンバ変数
	private DateTime m_baseDateTime;
	private DateTime m_nowDataTime;
	/// <summary>
	/// While this is set, Play returns early, so Stop must be called before a new base time can
	/// take effect.
	/// </summary>
	private bool m_isExec;
	//--------------------------

	//--------------------------
	// ストップウォッチ処理
	private StopWatch m_stopWatch;
	//--------------------------

	//--------------------------
	// スタート
	protected override void _Start()
	{
	}
	//--------------------------
	
	//--------------------------
	// OnDestroy
	protected override void _OnDestroy()
	{
	}
	//--------------------------
	
	//--------------------------
	// 更新
	protected override void _Update()
	{
		// 処理されていないなら何もしない
		if ( m_isExec == false ) return;
		
		// 現在の時刻をストップウォッチの時刻を足す
		long tick = m_stopWatch.GetTimeSpan().Ticks;
		
		// ０未満なら何もしない
		if ( tick < 0 ) return;
		
		// 現在のが時刻を更新する
		m_nowDataTime = m_baseDateTime.AddTicks( tick );
	}
	//--------------------------
	
	//--------------------------
	// ストップウォッチ開始
	// i_isGetTime	: true なら i_dataTime を使用, false ならストップウォッチの開始時刻を使用
	// i_dataTime	: セットしたい時刻
	public void Play( bool i_isGetTime, DateTime i_dataTime )
	{
		// 処理中のなら何もしない
		if ( m_isExec == true ) return;

		// タイマーの生成できてないなら、生成する
		if ( m_stopWatch == null ) m_stopWatch = new StopWatch();
		
		// 再生する
		m_stopWatch.Play();

		// 時刻情報を更新
		m_baseDateTime	= ( i_isGetTime ) ? i_dataTime : m_stopWatch.GetStartDateTime();
		// Setting the current time here lets GetDayOfWeekIndex report the base day before the
		// first _Update runs.
		m_nowDataTime	= m_baseDateTime;
		
		// 実行中
		m_isExec = true;
	}
	//--------------------------
	
	//--------------------------
	// ストップウォッチストップ
	public void Stop()
	{
		// The last computed time is kept, so the weekday can still be read after stopping.
		if ( m_stopWatch != null ) m_stopWatch.Stop();
		
		// 実行を終了
		m_isExec = false;
	}
	//--------------------------
	
	//-------------------
	// 曜日取得処理
	public int GetDayOfWeekIndex()
	{
		// DayOfWeek counts Sunday as 0, so subtracting one makes Monday 0 and Saturday 5. Sunday
		// gives -1 and is wrapped to the last index, ONE_WEEK_TO_DAY - 1.
		int dayOfWeekIndex = (int)m_nowDataTime.DayOfWeek - 1;
		if ( dayOfWeekIndex < 0 ) dayOfWeekIndex = AppDefine.ONE_WEEK_TO_DAY - 1;
		return dayOfWeekIndex;
	}
	//-------------------

}
