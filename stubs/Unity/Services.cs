// Stand-in for Unity's services and leftovers: Debug, Application, Screen, Input, PlayerPrefs (kept in a
// file), Resources (text assets and placeholder prefabs from the Resources folder beside the build),
// assets (Sprite, Texture2D, AudioClip, AssetBundle), Animation, Animator, Camera, colliders and GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Every line logged, in order (the console gets them too).</summary>
		public static readonly List<string> lines = new List<string>();
		public static bool quiet = false;
		static void write(string kind, object message)
		{
			string line = kind + message;
			lock (lines) lines.Add(line);
			if (!quiet) Console.WriteLine(line);
		}
		public static void Log(object message) { write("", message); }
		public static void LogWarning(object message) { write("Warning: ", message); }
		public static void LogError(object message) { write("Error: ", message); }
		public static void LogError(object message, Object context) { write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { write("", string.Format(format, args)); }
	}

	public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		/// <summary>The URLs OpenURL was asked to open, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested { get; private set; }
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		/// <summary>The system language, from the current culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentCulture;
				switch (c.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
					case "zh":
						string n = c.Name;
						if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")) return SystemLanguage.ChineseTraditional;
						if (n.Contains("Hans") || n.EndsWith("CN") || n.EndsWith("SG")) return SystemLanguage.ChineseSimplified;
						return SystemLanguage.Chinese;
				}
				return SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class QualitySettings { public static int vSyncCount; }

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonUp = new HashSet<int>();
		public static Vector3 mousePosition;

		/// <summary>The host presses a key for the next frame.</summary>
		public static void pressKey(KeyCode key) { down.Add(key); }
		/// <summary>The host releases a mouse button at a screen point for the next frame.</summary>
		public static void releaseMouse(int button, Vector3 position) { mousePosition = position; buttonUp.Add(button); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return buttonUp.Contains(button); }
		internal static void endFrame() { down.Clear(); buttonUp.Clear(); }
		internal static void reset() { endFrame(); mousePosition = Vector3.zero; }
	}

	/// <summary>PlayerPrefs kept in a JSON file: PlayerPrefs.path, else the environment variable PLAYERPREFS_FILE, else PlayerPrefs.json beside the build.</summary>
	public static class PlayerPrefs
	{
		static string mPath;
		static Dictionary<string, string[]> values;
		public static string path
		{
			get { return mPath ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"); }
			set { mPath = value; values = null; }
		}
		static Dictionary<string, string[]> data
		{
			get
			{
				if (values == null)
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
				return values;
			}
		}
		static void set(string key, string type, string value) { data[key] = new[] { type, value }; Save(); }
		static string get(string key, string type) { return data.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, "s", value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return get(key, "s") ?? defaultValue; }
		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (data.Remove(key)) Save(); }
		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonSerializer.Serialize(values ?? new Dictionary<string, string[]>()));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}
	public class Texture : Object { public int width, height; }
	public enum TextureFormat { RGB24 = 3 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) {}
		/// <summary>There is no screen to read: the texture stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {}
		public void Apply() {}
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name }; }
	}
	public class AudioClip : Object {}

	/// <summary>An asset bundle holding named assets (the asset-loading scene, or a test, fills it with add).
	/// As in Unity, an asset may be listed under its path ("sound/bgm_a.mp3") while its object keeps its own name ("bgm_a").</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public void add(Object asset) { add(asset.name, asset); }
		public void add(string assetName, Object asset) { assets[assetName] = asset; }
		public Object LoadAsset(string name, Type type) { return assets.TryGetValue(name, out Object o) && type.IsInstanceOfType(o) ? o : null; }
		public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }
	}

	/// <summary>
	/// Loads from the Resources folder beside the build (Resources.root): text assets from any file,
	/// prefabs from a ".prefab" placeholder file (one component type name a line), blank sprites and
	/// textures from image files. A missing asset comes back null.
	/// </summary>
	public static class Resources
	{
		static string mRoot;
		public static string root { get { return mRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } set { mRoot = value; } }

		static string findFile(string path)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}

		static Object loadFile(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg";
			if (type == typeof(GameObject) || (type == typeof(Object) && ext == ".prefab"))
				return ext == ".prefab" ? loadPrefab(file, name) : null;
			if (type.IsAssignableFrom(typeof(Sprite)) && image) { Sprite s = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }
			if (type.IsAssignableFrom(typeof(Texture2D)) && image) return new Texture2D(1, 1) { name = name };
			if (type.IsAssignableFrom(typeof(TextAsset)) && !image && ext != ".prefab") return new TextAsset(File.ReadAllText(file)) { name = name };
			return null;
		}

		static GameObject loadPrefab(string file, string name)
		{
			GameObject go = new GameObject(name, true);
			foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
			{
				Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).FirstOrDefault(x => x != null);
				if (t != null) go.AddComponent(t);
			}
			return go;
		}

		public static Object Load(string path, Type type)
		{
			string file = findFile(path);
			return file == null ? null : loadFile(file, type);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).Select(f => loadFile(f, type)).Where(o => o != null).ToArray();
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	/// <summary>Plays named clips; a clip plays for Animation.clipLength seconds of game time (animation events are the host's part).</summary>
	public class Animation : Behaviour
	{
		public static float clipLength = 1f;
		public string clip;
		float mEnd = -1f;
		public bool Play() { return Play(clip); }
		public bool Play(string animation) { clip = animation; mEnd = Time.time + clipLength; return true; }
		public bool isPlaying { get { return Time.time < mEnd; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		/// <summary>Maps a screen point to the world of an orthographic camera centred on its position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
		}
	}

	public class Collider2D : Behaviour {}
	public class BoxCollider2D : Collider2D {}
	public class GUIText : Behaviour { public string text = string.Empty; }

	public enum TextAnchor { LowerRight }
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}
	public class GUISkin { public GUIStyle button = new GUIStyle(); }

	/// <summary>Immediate-mode GUI: Button is true in the frame the host clicks a button with that text.</summary>
	public static class GUI
	{
		static readonly HashSet<string> clicked = new HashSet<string>();
		/// <summary>What Label drew in this frame.</summary>
		public static readonly List<string> labels = new List<string>();
		public static GUISkin skin = new GUISkin();
		public static void clickButton(string text) { clicked.Add(text); }
		public static bool Button(Rect position, string text) { return clicked.Contains(text); }
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
		internal static void endFrame() { clicked.Clear(); labels.Clear(); }
	}
	public static class GUIUtility { public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {} }
}
