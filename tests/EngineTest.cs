using System;
using System.IO;
using StandIn.GameServer;
using UnityEngine.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in is one static world, so each test starts from an empty
/// scene, a fresh clock and its own save folder; a test may also start its own game server and
/// Resources folder, both gone when it ends.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string m_saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	GameServer m_server;
	string m_resources;

	protected EngineTest()
	{
		Engine.Reset();
		Directory.CreateDirectory(m_saveDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_saveDir);
	}

	/// <summary>Runs frames until the condition holds; fails after the limit.</summary>
	protected static void StepUntil(Func<bool> i_done, int i_maxFrames = 2000) { SceneKit.StepUntil(i_done, i_maxFrames); }

	/// <summary>Points WWW at a game-server stand-in started for this test, or at the closed port of a stopped one.</summary>
	protected GameServer StartServer(bool i_running = true)
	{
		if (m_server != null) m_server.Stop();
		m_server = new GameServer();
		m_server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", m_server.BaseUrl);
		if (!i_running) m_server.Stop();
		return m_server;
	}

	/// <summary>Makes a copy of the Resources the program ships the Resources root, for the test to add prefabs to.</summary>
	protected string OwnResources()
	{
		m_resources = Path.Combine(Path.GetTempPath(), "game-test-res-" + Guid.NewGuid().ToString("N"));
		string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(m_resources, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", m_resources);
		return m_resources;
	}

	public virtual void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
		if (m_server != null) m_server.Stop();
		if (m_resources != null) try { Directory.Delete(m_resources, true); } catch (IOException) { }
		Exception[] thrown = Engine.Exceptions.ToArray();
		Engine.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
		try { Directory.Delete(m_saveDir, true); } catch (IOException) { }
		Xunit.Assert.Empty(thrown);
	}
}
