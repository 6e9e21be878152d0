/*
 * Checks that booting writes save files on a first run and reads them on the next: Boot builds the
 * Boot scene and steps the engine until a level loads, then the test saves a changed name, resets
 * the engine and boots again.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class BootTests : EngineTest
{
	/// <summary>Builds the Boot scene as the host does and runs it until the scene changes.</summary>
	internal static string Boot()
	{
		// Stays null until the engine reports a level load, so StepUntil stops at the first scene
		// change.
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneKit.BootObjects();
		new GameObject("BootMain").AddComponent<BootMain>();
		StepUntil(() => level != null);
		return level;
	}

	[Fact]
	public void Boot_CreatesSaveDataOnFirstRunAndLoadsItOnTheNext()
	{
		Assert.Equal(SceneManager.SCENE_TITLE, Boot());
		Assert.True(File.Exists(Path.Combine(m_saveDir, "version.dat")));
		Assert.True(File.Exists(Path.Combine(m_saveDir, "system.dat")));
		Assert.Equal(1f, FadePanel.instance.m_sprite.alpha);

		GameManager.instance.UserData.Name = "Runa";
		SaveDataManager.instance.SystemData.ReflectAppToSaveData();
		SaveDataManager.instance.SystemData.Save(true);

		// After the reset, the name can only come back from the files saved above.
		Engine.Reset();
		Assert.Equal(SceneManager.SCENE_TITLE, Boot());
		Assert.Equal("Runa", GameManager.instance.UserData.Name);
	}
}
