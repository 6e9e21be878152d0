using System;
using System.IO;
using UnityEngine.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in is one static world, so each test starts from an empty
/// scene, a fresh clock and its own save folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string m_saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Engine.Reset();
		Directory.CreateDirectory(m_saveDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_saveDir);
	}

	/// <summary>Runs frames until the condition holds; fails after the limit.</summary>
	protected static void StepUntil(Func<bool> i_done, int i_maxFrames = 2000)
	{
		for (int i = 0; !i_done(); i++)
		{
			Xunit.Assert.True(i < i_maxFrames, "condition not reached");
			Engine.Step();
			System.Threading.Thread.Sleep(i < 20 ? 0 : 1);
		}
	}

	public virtual void Dispose()
	{
		Exception[] thrown = Engine.Exceptions.ToArray();
		Engine.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
		try { Directory.Delete(m_saveDir, true); } catch (IOException) { }
		Xunit.Assert.Empty(thrown);
	}
}
