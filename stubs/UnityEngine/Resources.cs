// Stand-in for the Unity engine (Resources, TextAsset), written for this project's build.
// Resources.Load(path) reads "<UNITY_RESOURCES_PATH or AppContext.BaseDirectory/Resources>/<path>.prefab": a text file
// listing one component type full name per line ('#' starts a comment). It gives a template GameObject that is not
// in the scene (Awake not run); Object.Instantiate makes live copies. Art and sounds are not written: where the
// folder holds a "blank.asset" naming an asset type (e.g. UnityEngine.AudioClip), a missing asset of that folder
// is a blank placeholder of that type named after the path. Any other missing file gives null.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
			}
		}

		public static Object Load(string path)
		{
			string file = Path.Combine(Root, path + ".prefab");
			if (!File.Exists(file)) return Blank(path);
			return Template(Path.GetFileName(path), File.ReadAllLines(file), "Resources.Load(" + path + ")");
		}

		// A template GameObject out of the scene with one component per line (a type full name; '#' starts a comment).
		internal static GameObject Template(string name, string[] lines, string source)
		{
			GameObject template = new GameObject(name, false);
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Type type = FindType(line);
				if (type == null) throw new UnityException(source + ": unknown component type " + line);
				template.AddComponent(type);
			}
			return template;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_isDone = true, m_progress = 1f }; }

		static Object Blank(string path)
		{
			string file = Path.Combine(Root, Path.GetDirectoryName(path) ?? "", "blank.asset");
			if (!File.Exists(file)) return null;
			Object blank = (Object)Activator.CreateInstance(FindType(File.ReadAllText(file).Trim()));
			blank.name = Path.GetFileName(path);
			return blank;
		}

		static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		string m_text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_text); } }
		public override string ToString() { return m_text; }
	}
}
