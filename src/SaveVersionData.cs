/*
 * Serializable version number held as a char array.
 */
using System;

[System.Serializable]
public class SaveVersionData{
	// Save領域のバイナリをチェックする用のバージョン番号
	public char[]	m_version;
}
