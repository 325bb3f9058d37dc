// Stand-in for the Unity engine (UnityEngine, .UI, .SceneManagement, .EventSystems, .Networking,
// .Collections): one in-process frame loop with simulated time, holding only the members the game
// calls. The host drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The engine's player loop, driven by the host: scenes, frames, lifecycle calls, coroutines.
	/// </summary>
	public static class Engine
	{
		public const float frameStep = 0.02f;
		public static int frame;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Object> destroyQueue = new List<Object> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static bool building;
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>> ();

		public static void Reset ()
		{
			objects.Clear ();
			destroyQueue.Clear ();
			coroutines.Clear ();
			SceneManager.Clear ();
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.path = null;
			Time.timeScale = 1;
			Time.time = 0;
			Social.localUser = new LocalUser ();
			Social.Clear ();
			frame = 0;
		}

		public static IEnumerable<GameObject> Objects => objects.Where (o => !o.destroyed && o.activeInHierarchy).ToList ();

		public static void Run (float seconds)
		{
			for (int i = 0; i < Mathf.CeilToInt (seconds / frameStep - 0.001f); i++) Frame ();
		}

		public static void Frame ()
		{
			frame++;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			SceneManager.LoadPending ();
			List<MonoBehaviour> live = Objects.SelectMany (o => o.components.OfType<MonoBehaviour> ().ToList ()).ToList ();
			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed && !b.awoken) Awaken (b);
				if (!b.destroyed && b.enabled && !b.started && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call (b, "Start");
				}
			}
			foreach (MonoBehaviour b in live)
				if (!b.destroyed && b.enabled && b.started && b.gameObject.activeInHierarchy) Call (b, "Update");
			foreach (Coroutine c in coroutines.ToList ())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove (c);
				else if (c.lastFrame < frame && c.Ready ()) c.Advance ();
			}
			Input.Clear ();
			DestroyQueued ();
		}

		internal static void DestroyQueued ()
		{
			foreach (Object o in destroyQueue.ToList ())
			{
				if (o is GameObject go)
				{
					go.transform.SetParent (null);
					foreach (GameObject d in go.Hierarchy ()) Forget (d);
				}
				else if (o is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove (c);
				}
			}
			destroyQueue.Clear ();
		}

		internal static void Forget (GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove (go);
		}

		internal static void Awaken (GameObject root)
		{
			if (building) return;
			foreach (GameObject go in root.Hierarchy ().Where (g => g.activeInHierarchy).ToList ())
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ())
					if (!b.awoken) Awaken (b);
		}

		static void Awaken (MonoBehaviour b)
		{
			b.awoken = true;
			Call (b, "Awake");
		}

		public static MethodInfo Method (Type type, string name)
		{
			if (!methods.TryGetValue (type, out Dictionary<string, MethodInfo> known)) methods [type] = known = new Dictionary<string, MethodInfo> ();
			if (!known.TryGetValue (name, out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault (x => x.Name == name);
				known [name] = m;
			}
			return m;
		}

		/// <summary>
		/// Calls a method by name, as Unity's messages do; an exception is printed and the frame goes
		/// on.
		/// </summary>
		public static object Call (object target, string name, params object[] args)
		{
			MethodInfo m = Method (target.GetType (), name);
			if (m == null) return null;
			try
			{
				return m.Invoke (target, m.GetParameters ().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException (e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// A name that no behaviour has is silently skipped, while Unity's SendMessage logs a
		/// missing-receiver error by default.
		/// </summary>
		public static void SendMessage (GameObject go, string name, object arg)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ()) Call (b, name, arg);
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy (Object obj)
		{
			Engine.destroyQueue.Add (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		/// <summary>
		/// Position and rotation are ignored: the clone keeps the original's position, while Unity
		/// places it at the given point.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate (original, null);
		}

		public static T Instantiate<T> (T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject clone = source.CloneInto (map);
			clone.name = source.name + "(Clone)";
			if (parent != null) clone.transform.SetParent (parent, false);
			foreach (var pair in map.ToList ())
				if (pair.Key is Component from && !(from is Transform)) CopyFields (from, (Component)pair.Value, map);
			Engine.Awaken (clone);
			return (T)map [original];
		}

		/// <summary>
		/// Only public instance fields are copied, while Unity copies serialized fields, including
		/// private ones marked SerializeField, and skips NonSerialized ones.
		/// </summary>
		static void CopyFields (Component from, Component to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in from.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public))
			{
				object v = f.GetValue (from);
				if (v is Array a)
				{
					Array copy = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue (Remap (a.GetValue (i), map), i);
					v = copy;
				}
				else if (v is IList l && v.GetType ().IsGenericType)
				{
					IList copy = (IList)Activator.CreateInstance (v.GetType ());
					foreach (object item in l) copy.Add (Remap (item, map));
					v = copy;
				}
				f.SetValue (to, Remap (v, map));
			}
		}

		static object Remap (object v, Dictionary<object, object> map)
		{
			return v != null && map.TryGetValue (v, out object mapped) ? mapped : v;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.Objects.SelectMany (o => o.components.OfType<T> ()).ToArray ();
		}

		/// <summary>
		/// Gives the bare name, where Unity adds the type in parentheses.
		/// </summary>
		public override string ToString ()
		{
			return name;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal bool persistent;
		internal List<Component> components = new List<Component> ();
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Engine.objects.Add (this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public IEnumerable<Component> Components => components;

		/// <summary>
		/// Only Awake runs on activation here; Unity also sends OnEnable, and OnDisable when an
		/// object is turned off.
		/// </summary>
		public void SetActive (bool value)
		{
			active = value;
			if (value) Engine.Awaken (this);
		}

		internal IEnumerable<GameObject> Hierarchy ()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList ())
				foreach (GameObject go in child.gameObject.Hierarchy ()) yield return go;
		}

		internal GameObject CloneInto (Dictionary<object, object> map)
		{
			GameObject clone = new GameObject (name) { tag = tag, active = active };
			clone.transform.position = transform.position;
			map [this] = clone;
			map [transform] = clone.transform;
			foreach (Component c in components.Where (c => !(c is Transform)))
			{
				Component copy = (Component)Activator.CreateInstance (c.GetType ());
				copy.gameObject = clone;
				clone.components.Add (copy);
				map [c] = copy;
			}
			foreach (Transform child in transform.children) child.gameObject.CloneInto (map).transform.SetParent (clone.transform, false);
			return clone;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// Inactive objects are searched too, here and in GetComponentsInChildren, where Unity's
		/// defaults skip them.
		/// </summary>
		public T GetComponentInChildren<T> ()
		{
			return Hierarchy ().SelectMany (g => g.components.OfType<T> ()).FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return Hierarchy ().SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T> ();
				if (found != null) return found;
			}
			return default (T);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (activeInHierarchy) Engine.Awaken (this);
			return c;
		}

		public bool CompareTag (string value)
		{
			return tag == value;
		}

		public static GameObject Find (string name)
		{
			return Engine.Objects.FirstOrDefault (o => o.name == name);
		}

		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag)
		{
			return Engine.Objects.FirstOrDefault (o => o.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.Objects.Where (o => o.tag == tag).ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return gameObject.GetComponentsInChildren<T> ();
		}

		public T GetComponentInParent<T> ()
		{
			return gameObject.GetComponentInParent<T> ();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		/// <summary>
		/// A plain field: moving a parent does not move its children here, unlike Unity's world
		/// position.
		/// </summary>
		public Vector3 position;

		public Transform parent => parentTransform;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform newParent)
		{
			SetParent (newParent, true);
		}

		/// <summary>
		/// worldPositionStays is ignored, since positions here never depend on the parent.
		/// </summary>
		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			parentTransform?.children.Remove (this);
			parentTransform = newParent;
			newParent?.children.Add (this);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: switching it calls no OnEnable or OnDisable, as Unity's property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add (c);
			c.Advance ();
			return c;
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			IEnumerator routine = Engine.Call (this, methodName, value) as IEnumerator;
			return routine == null ? null : StartCoroutine (routine);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int lastFrame = -1;
		internal float resumeAt;

		internal bool Ready ()
		{
			return Time.time >= resumeAt;
		}

		internal void Advance ()
		{
			lastFrame = Engine.frame;
			try
			{
				if (!routine.MoveNext ())
				{
					Finish ();
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException (e);
				Finish ();
				return;
			}
			// Only WaitForSeconds delays. Any other yielded object, such as a nested Coroutine or
			// an AsyncOperation, just resumes next frame, while Unity waits for it to finish.
			if (routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds - 0.0001f;
		}

		void Finish ()
		{
			Engine.coroutines.Remove (this);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
	}

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute (float height)
		{
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float time;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogException (Exception exception)
		{
			Console.WriteLine (exception.GetType ().Name + ": " + exception.Message + "\n" + exception.StackTrace);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only logs the address; no browser opens.
		/// </summary>
		public static void OpenURL (string url)
		{
			Debug.Log ("OpenURL " + url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size, whatever the display.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	/// <summary>
	/// Kept in memory, and in a JSON file when the host names one.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path;
		static Dictionary<string, object> values = new Dictionary<string, object> ();

		public static void Load (string file)
		{
			path = file;
			values.Clear ();
			if (!File.Exists (file)) return;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (file)))
				values [pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32 () : (object)pair.Value.GetString ();
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return values.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return values.TryGetValue (key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString (string key, string value)
		{
			values [key] = value;
		}

		public static void DeleteAll ()
		{
			values.Clear ();
		}

		public static void Save ()
		{
			// Without a path set by Load nothing is written, so values live only in memory.
			if (path != null) File.WriteAllText (path, JsonSerializer.Serialize (values));
		}
	}

	public enum KeyCode
	{
		Mouse0 = 323
	}

	public enum TouchPhase
	{
		Began
	}

	public struct Touch
	{
		public TouchPhase phase;
		public int fingerId;
	}

	/// <summary>
	/// Set by the host for one frame: a tap is mouse 0 and a new touch.
	/// </summary>
	public static class Input
	{
		static bool tapped;

		public static void Tap ()
		{
			tapped = true;
		}

		internal static void Clear ()
		{
			tapped = false;
		}

		public static int touchCount => tapped ? 1 : 0;

		/// <summary>
		/// The index is ignored, and a Began touch comes back even when touchCount is 0; Unity
		/// throws for an index out of range.
		/// </summary>
		public static Touch GetTouch (int index)
		{
			return new Touch { phase = TouchPhase.Began };
		}

		public static bool GetKey (KeyCode key)
		{
			// Only Mouse0 can read as held, and only in the tapped frame.
			return tapped && key == KeyCode.Mouse0;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return tapped && button == 0;
		}
	}

	public static class Resources
	{
		public static T Load<T> (string path) where T : Object
		{
			// Only sprites load, from a png under Resources beside the program; any type that a
			// Sprite is not comes back null.
			if (!File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png"))) return null;
			return new Sprite { name = Path.GetFileName (path) } as T;
		}

		public static AsyncOperation UnloadUnusedAssets ()
		{
			// Unloads nothing.
			return new AsyncOperation ();
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	public static class Mathf
	{
		public static float Round (float f)
		{
			return (float)Math.Round (f, MidpointRounding.ToEven);
		}

		public static int CeilToInt (float f)
		{
			return (int)Math.Ceiling (f);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 (0, 0);

		public static Vector2 operator * (Vector2 v, float f)
		{
			return new Vector2 (v.x * f, v.y * f);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right => new Vector3 (1, 0, 0);

		public static Vector3 operator * (Vector3 v, float f)
		{
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion ();
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString ()
		{
			return string.Format ("RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
		}
	}

	public class Texture2D : Object
	{
		public int width, height;

		/// <summary>
		/// Width and height are read from the PNG header.
		/// </summary>
		internal static Texture2D FromPng (byte[] png, string name)
		{
			if (png == null || png.Length < 24) return null;
			return new Texture2D { name = name, width = png [16] << 24 | png [17] << 16 | png [18] << 8 | png [19], height = png [20] << 24 | png [21] << 16 | png [22] << 8 | png [23] };
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			// rect and pivot are ignored.
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;
		public bool isPlaying;
		public string lastSound;

		public void PlayOneShot (AudioClip sound)
		{
			lastSound = sound?.name;
		}

		public void Play ()
		{
			// isPlaying stays true until Stop, where Unity clears it when the clip ends; no sound
			// plays.
			isPlaying = true;
			lastSound = clip?.name;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	/// <summary>
	/// Records the triggers set.
	/// </summary>
	public class Animator : Behaviour
	{
		public List<string> triggers = new List<string> ();

		public void SetTrigger (string name)
		{
			triggers.Add (name);
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
	}

	public class Canvas : Behaviour
	{
	}

	public class Collider2D : Behaviour
	{
	}

	/// <summary>
	/// Sign-in stand-in: Authenticate always succeeds with a local player.
	/// </summary>
	public class LocalUser
	{
		public string id = "0";
		public string userName = "Uninitialized";
		public bool authenticated;

		public void Authenticate (Action<bool> callback)
		{
			authenticated = true;
			userName = "Player";
			id = "local-player";
			callback (true);
		}
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser ();
		public static Dictionary<string, long> scores = new Dictionary<string, long> ();
		public static Dictionary<string, double> progress = new Dictionary<string, double> ();

		internal static void Clear ()
		{
			scores.Clear ();
			progress.Clear ();
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			scores [board] = score;
			callback (true);
		}

		public static void ReportProgress (string achievementID, double percent, Action<bool> callback)
		{
			progress [achievementID] = percent;
			callback (true);
		}

		public static void ShowAchievementsUI ()
		{
			Debug.Log ("Achievements: " + string.Join (", ", progress.Keys));
		}

		public static void ShowLeaderboardUI ()
		{
			Debug.Log ("Leaderboards: " + string.Join (", ", scores.Select (s => s.Key + " " + s.Value)));
		}
	}

	public class WWW
	{
		public string text;
		public string error;
		public byte[] bytes;
		public Texture2D texture;

		public WWW (string url) : this (url, null, null)
		{
		}

		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			// The request finishes inside the constructor, so text, error and bytes are set before
			// any yield, unlike Unity's WWW, which downloads in the background.
			HostResponse r = WebHosts.Send (postData == null ? "GET" : "POST", url, headers, postData);
			error = r.error;
			bytes = r.body;
			text = r.Text;
			if (bytes != null && bytes.Length > 8 && bytes [1] == 'P' && bytes [2] == 'N' && bytes [3] == 'G')
				texture = Texture2D.FromPng (bytes, Path.GetFileName (new Uri (url).AbsolutePath));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class CanvasScaler : Behaviour
	{
	}
}

namespace UnityEngine.Collections
{
	[AttributeUsage (AttributeTargets.Field)]
	public class ReadOnlyAttribute : Attribute
	{
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// There is no UI under the pointer here.
	/// </summary>
	public class EventSystem
	{
		public static EventSystem current = new EventSystem ();

		public bool IsPointerOverGameObject (int pointerId)
		{
			return false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public string name;
	}

	/// <summary>
	/// Named scenes registered by the host, loaded at the start of the next frame.
	/// </summary>
	public static class SceneManager
	{
		static Dictionary<string, Action> scenes = new Dictionary<string, Action> (StringComparer.OrdinalIgnoreCase);
		static List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)> ();
		static string active = "";

		public static void Register (string name, Action build)
		{
			scenes [name] = build;
		}

		internal static void Clear ()
		{
			pending.Clear ();
			active = "";
		}

		public static void LoadScene (string name)
		{
			LoadScene (name, LoadSceneMode.Single);
		}

		public static void LoadScene (string name, LoadSceneMode mode)
		{
			pending.Add ((name, mode));
		}

		public static AsyncOperation LoadSceneAsync (string name)
		{
			LoadScene (name);
			return new AsyncOperation ();
		}

		public static Scene GetActiveScene ()
		{
			return new Scene { name = active };
		}

		internal static void LoadPending ()
		{
			foreach (var (name, mode) in pending.ToList ())
			{
				pending.Remove ((name, mode));
				if (!scenes.TryGetValue (name, out Action build))
				{
					Debug.Log ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
					continue;
				}
				if (mode == LoadSceneMode.Single)
				{
					// Objects of the old scene are dropped without OnDestroy, which Unity sends.
					foreach (GameObject go in Engine.objects.Where (o => !o.transform.root.gameObject.persistent).ToList ()) Engine.Forget (go);
					active = scenes.Keys.First (k => string.Equals (k, name, StringComparison.OrdinalIgnoreCase));
				}
				List<GameObject> before = Engine.objects.ToList ();
				Engine.building = true;
				build ();
				Engine.building = false;
				foreach (GameObject go in Engine.objects.Except (before).Where (o => o.transform.parent == null).ToList ()) Engine.Awaken (go);
			}
		}
	}
}

namespace UnityEngine.Networking
{
	public class HostRequest
	{
		public string method;
		public Uri uri;
		public Dictionary<string, string> headers;
		public byte[] body;
	}

	public class HostResponse
	{
		public int status = 200;
		public byte[] body;
		public string error;
		public string Text => body == null ? null : System.Text.Encoding.UTF8.GetString (body);
	}

	/// <summary>
	/// Requests are answered in-process by the stand-in server registered for the url's host; an
	/// unknown host is a network error.
	/// </summary>
	public static class WebHosts
	{
		static Dictionary<string, Func<HostRequest, HostResponse>> hosts = new Dictionary<string, Func<HostRequest, HostResponse>> (StringComparer.OrdinalIgnoreCase);

		public static void Register (string host, Func<HostRequest, HostResponse> server)
		{
			hosts [host] = server;
		}

		internal static HostResponse Send (string method, string url, Dictionary<string, string> headers, byte[] body)
		{
			Uri uri = new Uri (url);
			if (!hosts.TryGetValue (uri.Host, out Func<HostRequest, HostResponse> server))
				return new HostResponse { status = 0, error = "Cannot resolve destination host" };
			HostResponse r = server (new HostRequest { method = method, uri = uri, headers = new Dictionary<string, string> (headers ?? new Dictionary<string, string> (), StringComparer.OrdinalIgnoreCase), body = body });
			if (r.status >= 400) r.error = r.status + " " + r.Text;
			return r;
		}
	}

	public class DownloadHandler
	{
		public string text;
	}

	public class UnityWebRequest : IDisposable
	{
		public string url;
		public DownloadHandler downloadHandler = new DownloadHandler ();
		public bool isNetworkError;
		public string error;
		Dictionary<string, string> headers = new Dictionary<string, string> ();

		public static UnityWebRequest Get (string url)
		{
			return new UnityWebRequest { url = url };
		}

		public void SetRequestHeader (string name, string value)
		{
			headers [name] = value;
		}

		public AsyncOperation Send ()
		{
			// Completes synchronously, unlike Unity's, whose Send returns before the response
			// arrives.
			HostResponse r = WebHosts.Send ("GET", url, headers, null);
			isNetworkError = r.status == 0;
			error = r.error;
			downloadHandler.text = r.Text ?? string.Empty;
			return new AsyncOperation ();
		}

		public void Dispose ()
		{
		}
	}
}
