/*
 * Fetches the server clock through BaseAPIVege's request. GetDateTime stays a default DateTime
 * until a reply parses, and a bad reply keeps the last good value.
 */
using System;
using System.Globalization;
using UnityEngine;

//-----------------------------------------------
/*!
  * @brief Current time from the game server
  *
  * Reply: the server's local time as "yyyy-MM-dd HH:mm:ss".
  */
//-----------------------------------------------
public class SystemTimeAPI : BaseAPIVege
{
	private static readonly string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

	private DateTime m_dateTime = new DateTime();

	public DateTime GetDateTime {
		get { return m_dateTime; }
	}

	protected override string GetEndPoint()
	{
		return "api/time";
	}

	protected override bool Parse( string i_text )
	{
		DateTime dateTime;
		// The reply must match the pattern exactly under the invariant culture once outer
		// whitespace is trimmed; with no offset in the pattern, the result's Kind is Unspecified.
		if( !DateTime.TryParseExact( i_text.Trim(), TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime ) ) {
			return false;
		}
		m_dateTime = dateTime;
		return true;
	}
}
