/*
 * Serializable wrapper holding an array of SaveVersionData entries.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SaveVersionDataArray{
	
    public SaveVersionData[]      m_versionArray;    
}
