/*
 * Converts text to and from Base64 through its UTF-8 bytes.
 */
using System;
using System.Text;

public class Base64
{
	public static string Encode( string i_str )
	{
		// Base64エンコードしたい文字列情報
		Encoding enc = Encoding.GetEncoding("UTF-8");

		return Convert.ToBase64String( enc.GetBytes( i_str ) );
	}

	public static string Decode( string i_str )
	{		
		// Base64デコードしたい文字列情報
		Encoding enc = Encoding.GetEncoding("UTF-8");

		// Convert.FromBase64String throws FormatException when the input is not valid Base64.
		return enc.GetString( Convert.FromBase64String( i_str ) );
	}

}
