// Stand-in for the Unity engine (the frame loop, Time, Debug), written for this project's build.
// UnityEngine.StandIn.Engine is not Unity API: it is the entry a host or a test drives the stand-in with.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		static string s_pendingLevel;
		static AsyncOperation s_levelOp;

		// Raised after a level change (Application.LoadLevel/LoadLevelAsync) with the level name.
		public static event Action<string> LevelLoaded;
		// Seconds one Step advances the clock by (before Time.timeScale).
		public static float deltaTime = 1f / 60f;
		// Exceptions the frame loop caught and logged since the last Reset, as Unity logs and goes on.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

		public static void Step()
		{
			Time.s_frameCount++;
			Time.s_deltaTime = deltaTime * Time.timeScale;
			Time.s_time += Time.s_deltaTime;
			Input.BeginFrame();
			// Unity loads a level over several frames. Here an async load reports 0.9 on the first
			// Step that begins after the call and, if scene activation is allowed, finishes at the
			// end of that same Step.
			if (s_levelOp != null && !s_levelOp.m_isDone)
				s_levelOp.m_progress = Math.Max(s_levelOp.m_progress, 0.9f);
			Behaviour[] all = s_behaviours.ToArray();
			foreach (Behaviour b in all)
				if (b.m_onEnabled && !b.m_started && !b.m_destroyed) { b.m_started = true; Messages.Send(b, "Start"); }
			// FixedUpdate runs exactly once per Step here, whereas Unity runs it zero or more
			// times per frame on its fixed timestep.
			Call(all, "FixedUpdate");
			Call(all, "Update");
			Coroutines.Resume(false);
			Call(all, "LateUpdate");
			// OnGUI is sent once per Step; Unity calls it once per GUI event, usually several
			// times a frame.
			Call(all, "OnGUI");
			Coroutines.Resume(true);
			EndOfFrame();
		}

		static void Call(Behaviour[] all, string message)
		{
			foreach (Behaviour b in all)
				if (b.m_onEnabled && b.m_started && !b.m_destroyed) Messages.Send(b, message);
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, double> d in s_destroys.ToArray())
				if (d.Value <= Time.s_time + 1e-6) { s_destroys.Remove(d); DestroyNow(d.Key); }
			if (s_levelOp != null && s_levelOp.allowSceneActivation && s_levelOp.m_progress >= 0.9f)
			{
				AsyncOperation op = s_levelOp;
				s_levelOp = null;
				ChangeLevel(s_pendingLevel);
				op.m_progress = 1f;
				op.m_isDone = true;
			}
			else if (s_levelOp == null && s_pendingLevel != null) ChangeLevel(s_pendingLevel);
			Compact();
		}

		static void Compact()
		{
			s_objects.RemoveAll(o => o.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
		}

		// Destroys every object (kept ones too) and clears pending input, level, clock, settings and LevelLoaded
		// handlers; tests call it between tests.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.m_parent == null) DestroyNow(go);
			Compact();
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroys.Clear();
			Coroutines.Clear();
			s_pendingLevel = null;
			s_levelOp = null;
			Application.s_loadedLevelName = "";
			Application.targetFrameRate = -1;
			LevelLoaded = null;
			Exceptions.Clear();
			deltaTime = 1f / 60f;
			Time.ResetClock();
			Input.ResetState();
			Screen.width = 640;
			Screen.height = 1136;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			QualitySettings.vSyncCount = 1;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
		}

		// Sends a message (e.g. OnApplicationPause, OnApplicationQuit) to every active behaviour.
		public static void SendToAll(string message, params object[] args)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && !b.m_destroyed) Messages.Send(b, message, args);
		}

		internal static IEnumerable<GameObject> Live()
		{
			for (int i = 0; i < s_objects.Count; i++)
				if (!s_objects[i].m_destroyed) yield return s_objects[i];
		}

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			s_behaviours.Add(b);
			Refresh(b);
		}

		// Brings Awake/OnEnable/OnDisable up to date with the object's state.
		internal static void Refresh(Behaviour b)
		{
			if (b.m_destroyed) return;
			if (!b.gameObject.activeInHierarchy)
			{
				if (b.m_onEnabled) { b.m_onEnabled = false; Messages.Send(b, "OnDisable"); }
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
				return;
			}
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Messages.Send(b, "Awake");
				if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
			}
			if (b.enabled != b.m_onEnabled)
			{
				b.m_onEnabled = b.enabled;
				Messages.Send(b, b.enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal static void RefreshTree(Transform t)
		{
			foreach (Component c in t.gameObject.m_components.ToArray())
				if (c is Behaviour) Refresh((Behaviour)c);
			foreach (Transform child in t.m_children.ToArray()) RefreshTree(child);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay)); }

		internal static void LoadLevel(string name, AsyncOperation op)
		{
			s_pendingLevel = name;
			s_levelOp = op;
		}

		static void ChangeLevel(string name)
		{
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.m_parent == null && !go.m_keepOnLoad) DestroyNow(go);
			Compact();
			Application.s_loadedLevelName = name;
			Debug.Log("[StandIn] level loaded: " + name);
			if (LevelLoaded != null) LevelLoaded(name);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				List<Component> comps = new List<Component>();
				List<GameObject> gos = new List<GameObject>();
				Gather(go.transform, gos, comps);
				foreach (Component k in comps) Disable(k);
				foreach (Component k in comps) if (k is Behaviour && ((Behaviour)k).m_awoken) Messages.Send(k, "OnDestroy");
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (Component k in comps) k.m_destroyed = true;
				foreach (GameObject g in gos) g.m_destroyed = true;
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (c != null)
			{
				Disable(c);
				if (c is Behaviour && ((Behaviour)c).m_awoken) Messages.Send(c, "OnDestroy");
				c.m_destroyed = true;
				if (c.gameObject != null) c.gameObject.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		static void Gather(Transform t, List<GameObject> gos, List<Component> comps)
		{
			gos.Add(t.gameObject);
			comps.AddRange(t.gameObject.m_components);
			foreach (Transform child in t.m_children) Gather(child, gos, comps);
		}

		static void Disable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.m_onEnabled) { b.m_onEnabled = false; Messages.Send(b, "OnDisable"); }
			if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
		}
	}
}

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		internal static float s_deltaTime;
		internal static int s_frameCount;
		static Stopwatch s_clock = Stopwatch.StartNew();

		/// <summary>
		/// Game time moves only by Engine.deltaTime times timeScale on each Step, not with real
		/// time as in Unity; only realtimeSinceStartup follows the wall clock.
		/// </summary>
		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_frameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

		internal static void ResetClock()
		{
			s_time = 0;
			s_deltaTime = 0f;
			s_frameCount = 0;
			timeScale = 1f;
			s_clock = Stopwatch.StartNew();
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			StandIn.Engine.Exceptions.Add(exception);
			Console.Out.WriteLine("Exception: " + exception);
		}
	}
}
