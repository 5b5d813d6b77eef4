// Stand-in for the Unity engine, not the engine itself: only the members the game's scripts call,
// a small frame loop (Engine) in place of the engine's own, and one line on stdout for each change
// that a player would see or hear. There is no renderer and no physics: a touch names the object
// under the finger by its instance id, and the host moves bodies and sends collisions by hand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		public string name { get; set; }
		public int GetInstanceID() { return id; }
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// enabled is a plain field here, so changing it calls no OnEnable or OnDisable, as Unity
		/// would.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
		public static void print(object message) { Console.WriteLine(message); }
	}

	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		// There is no scene file: an object that is not there yet is made on first look-up.
		public static GameObject Find(string name)
		{
			// Unity's Find returns null for a name not in the scene and skips inactive objects;
			// here a missing name yields a new, active object, and inactive objects are found too.
			return Engine.objects.Find(o => o.name == name) ?? new GameObject(name);
		}

		// Engine components are added on first ask; scripts are only where they were added.
		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T found) return found;
			// Unity would return null here for a missing engine component as well.
			return typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? null : AddComponent<T>();
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour script) Engine.scripts.Add(script);
			return c;
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active != value) Console.WriteLine((value ? "show " : "hide ") + name);
			active = value;
		}

		public void SendMessage(string methodName, object value)
		{
			// A method that no script has is ignored without a message, whereas Unity by default
			// logs an error when a message has no receiver.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, methodName, value);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Vector3 position
		{
			// Only the parent's position is added; Unity also applies the parent's rotation and
			// scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return rng.Next(min, max); }
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public enum KeyCode { Space, C, G, M, R, S, Escape }

	public enum TouchPhase { Began, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		internal static KeyCode? key;
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode k) { return key == k; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		/// <summary>
		/// This looks the camera up by the name Main Camera and creates it if absent. Unity instead
		/// finds the enabled camera tagged MainCamera and gives null if there is none.
		/// </summary>
		public static Camera main { get { return GameObject.Find("Main Camera").GetComponent<Camera>(); } }
		/// <summary>
		/// The point is returned unchanged, unlike Unity, which maps screen pixels to world space,
		/// so a touch's x stays an instance id for Raycast.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
	}

	public class Animator : Behaviour
	{
		public void Play(int stateNameHash) { }
	}

	public class Renderer : Component
	{
		bool shown = true;
		public bool enabled
		{
			get { return shown; }
			set
			{
				if (shown != value) Console.WriteLine("renderer " + gameObject.name + (value ? " on" : " off"));
				shown = value;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object { }

	public class SpriteRenderer : Renderer
	{
		Sprite shownSprite;
		public Sprite sprite
		{
			get { return shownSprite; }
			set
			{
				if (shownSprite != value) Console.WriteLine("sprite " + gameObject.name + " = " + value.name);
				shownSprite = value;
			}
		}
	}

	public class TextMesh : Component
	{
		string shownText;
		public string text
		{
			get { return shownText; }
			set
			{
				if (shownText != value) Console.WriteLine("text " + gameObject.name + " = " + value);
				shownText = value;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D { }

	public class Collision2D
	{
		public Transform transform;
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
	}

	public static class Physics2D
	{
		// The x of a touch is the instance id of the object under the finger.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			GameObject o = Engine.objects.Find(g => g.GetInstanceID() == (int)origin.x);
			return new RaycastHit2D { transform = o != null && o.activeInHierarchy ? o.transform : null };
		}
	}

	// Kept in the file that `file` names, one key=value a line; in memory only while it is null.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		public static string file
		{
			get { return path; }
			set
			{
				path = value;
				values.Clear();
				if (path == null || !File.Exists(path)) return;
				foreach (string line in File.ReadAllLines(path))
				{
					int eq = line.IndexOf('=');
					if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
				}
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			if (path != null) File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	public static class Social
	{
		public static void ShowAchievementsUI() { Console.WriteLine("achievements shown"); }
	}

	// The engine's loop, for the host and the tests.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static double clock;
		public static bool quit { get; internal set; }

		class Routine
		{
			public IEnumerator body;
			public double due;
		}

		// One frame: Awake, Start, FixedUpdate and Update as Unity orders them, then the coroutines that are due.
		public static void Step(float seconds, KeyCode? key = null, params Touch[] touches)
		{
			Input.key = key;
			Input.touches = touches;
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			foreach (MonoBehaviour s in scripts.ToArray())
			{
				if (!s.awoken && s.gameObject.activeInHierarchy)
				{
					s.awoken = true;
					Call(s, "Awake");
				}
			}
			foreach (MonoBehaviour s in scripts.ToArray())
			{
				if (s.awoken && !s.started && s.enabled && s.gameObject.activeInHierarchy)
				{
					s.started = true;
					Call(s, "Start");
				}
			}
			// FixedUpdate runs exactly once per Step here, whatever the frame length. Unity runs
			// it on its own fixed timestep, zero or more times a frame.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour s in scripts.ToArray())
					if (s.started && s.enabled && s.gameObject.activeInHierarchy) Call(s, message);
			foreach (Routine r in routines.ToArray())
				if (r.due <= clock + 1e-4) Resume(r);
			Input.key = null;
			Input.touches = new Touch[0];
		}

		public static void Reset()
		{
			objects.Clear();
			scripts.Clear();
			routines.Clear();
			clock = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.key = null;
			Input.touches = new Touch[0];
			Screen.width = 1280;
			Screen.height = 720;
			quit = false;
			GooglePlayGames.PlayGamesPlatform.Reset();
			Everyplay.Reset();
		}

		internal static void Run(IEnumerator body)
		{
			Resume(new Routine { body = body });
		}

		static void Resume(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext()) return;
			r.due = clock + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
			routines.Add(r);
		}

		internal static void Call(object target, string name, params object[] args)
		{
			(Type, string) key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
