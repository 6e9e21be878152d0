// Host example: does the Unity player's part for the Boot scene and no more. It builds what the Boot
// scene holds (BootMain, the save data manager and the fade panel with its sprite), runs the engine stand-in's frame loop and
// stops when the program changes the scene.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public static int Main()
	{
		string level = null;
		Engine.LevelLoaded += name => level = name;
		Debug.Log("Save folder: " + Application.persistentDataPath + ", records already there: "
			+ System.IO.Directory.GetFiles(Application.persistentDataPath).Length);

		GameObject fade = new GameObject("FadePanel");
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.parent = fade.transform;
		fade.AddComponent<FadePanel>().m_sprite = sprite.AddComponent<UISprite>();
		new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
		new GameObject("BootMain").AddComponent<BootMain>();

		for (int frame = 0; level == null && frame < 600; frame++)
		{
			Engine.Step();
		}
		Debug.Log("Scene changed to: " + (level ?? "(none)"));
		return level == SceneManager.SCENE_TITLE && Engine.Exceptions.Count == 0 ? 0 : 1;
	}
}
