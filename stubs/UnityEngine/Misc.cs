// Stand-in for the Unity engine (cameras, lights, audio, animation, particles, meshes, colliders, textures, GUI),
// written for this project's build. These hold their values and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (any == null) any = c;
				}
				return any;
			}
		}

		float PixelsPerUnit { get { return Screen.height * rect.height / (2f * orthographicSize); } }
		Vector3 ScreenCenter { get { return new Vector3(Screen.width * (rect.x + rect.width / 2f), Screen.height * (rect.y + rect.height / 2f), 0f); } }

		// A plain orthographic mapping around the camera's position; z keeps the distance along the view.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return ScreenCenter + new Vector3(local.x * PixelsPerUnit, local.y * PixelsPerUnit, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 d = position - ScreenCenter;
			return transform.position + transform.rotation * new Vector3(d.x / PixelsPerUnit, d.y / PixelsPerUnit, position.z);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float time;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = clip != null; time = 0f; }
		public void Pause() { m_playing = false; }
		public void Stop() { m_playing = false; time = 0f; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
	}

	// Holds its states by name (a state is made on first use) and which one plays. No clips exist (art is not
	// written), so every clip counts as ClipLength long: a playing state's time runs on the stand-in clock (code
	// waits for it to pass points inside a clip) and, unless it loops, the clip ends when its time passes the length.
	public class Animation : Behaviour
	{
		const float ClipLength = 1f;
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		string m_playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
				return s;
			}
		}
		public bool isPlaying { get { return m_playing != null; } }
		public bool IsPlaying(string name) { return m_playing == name; }
		public bool Play() { return Play(m_playing ?? "Default"); }
		public bool Play(string name)
		{
			m_playing = name;
			AnimationState s = this[name];
			s.enabled = true;
			s.time = 0f;
			return true;
		}
		public void Stop() { if (m_playing != null) this[m_playing].enabled = false; m_playing = null; }
		void Update()
		{
			if (m_playing == null) return;
			AnimationState s = this[m_playing];
			s.time += Time.deltaTime;
			WrapMode mode = s.wrapMode;
			if (s.time < ClipLength || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return;
			s.time = 0f;
			Stop();
		}
	}

	public class ParticleSystem : Component
	{
		bool m_playing;
		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Clear() { }
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh m_own;

		// Reading mesh gives this filter its own copy of the shared mesh, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (m_own == null)
				{
					m_own = sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh);
					sharedMesh = m_own;
				}
				return m_own;
			}
			set { m_own = sharedMesh = value; }
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class GUI
	{
		// Pressed when the first mouse button is released over it this frame (GUI space: y runs down from the top).
		public static bool Button(Rect position, string text)
		{
			Vector3 m = Input.mousePosition;
			float y = Screen.height - m.y;
			return Input.GetMouseButtonUp(0) && m.x >= position.xMin && m.x < position.xMax && y >= position.yMin && y < position.yMax;
		}
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params object[] options) { }
	}
}
