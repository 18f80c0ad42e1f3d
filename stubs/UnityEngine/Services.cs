// Stand-in for Unity's player services: Time (simulated), Input (set by the host), Screen, Application, SystemInfo,
// PlayerPrefs (a file whose path is a setting), Debug (the host's log), Resources (the Resources/ folder and the prefab list).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly List<Touch> current = new List<Touch>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		/// <summary>The host sets a touch for the coming frame (and the mouse with it, as a phone's player does).</summary>
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch { position = position, phase = phase };
			current.Clear();
			current.Add(t);
			mousePosition = position;
		}
		/// <summary>The host presses a key for the coming frame.</summary>
		public static void PressKey(KeyCode key) { down.Add(key); }
		internal static void EndFrame()
		{
			current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < current.Count; i++) { Touch t = current[i]; t.phase = TouchPhase.Stationary; current[i] = t; }
			down.Clear();
		}
		internal static void Reset() { current.Clear(); EndFrame(); }

		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int i) { return current[i]; }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed unless the host sets it, while Unity reports the device's screen.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen = true;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Korean = 23, English = 10, Japanese = 22, Chinese = 6, Unknown = 42 }

	public static class Application
	{
		/// <summary>Settings of the stand-in: the network and the phone's language.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE") ?? "English");
		public static string loadedLevelName { get { return Host.LoadedScene; } }

		public static void LoadLevel(string name) { Host.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadSceneAsync(name); }
		/// <summary>
		/// This only logs and sets a flag for the host, while Unity closes a built player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
		/// <summary>
		/// This only logs the address, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal readonly string scene;
		internal AsyncOperation(string scene) { this.scene = scene; }
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = Environment.GetEnvironmentVariable("DEVICE_ID") ?? "headless-device-" + Environment.MachineName;
	}

	public static class PlayerPrefs
	{
		/// <summary>The file the prefs are kept in: PLAYERPREFS_PATH, or player.prefs in the working folder.</summary>
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "player.prefs";
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }

		public static void Reload()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int i = line.IndexOf('=');
				if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
			}
		}
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
		/// <summary>
		/// Each set writes the whole file at once here, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or the player quits.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static void SetString(string key, string v) { Set(key, v ?? ""); }
		/// <summary>
		/// Ints and strings share one table here, so GetInt reads a number saved by SetString,
		/// while Unity keeps the kinds apart and gives the default.
		/// </summary>
		public static int GetInt(string key, int def) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : def; }
		public static string GetString(string key, string def) { string v; return Values.TryGetValue(key, out v) ? v : def; }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public static class Debug
	{
		/// <summary>Where the log goes (the start prints it; tests read it).</summary>
		public static Action<string> Sink = Console.WriteLine;
		public static readonly List<string> Lines = new List<string>();
		static void Write(string s) { Lines.Add(s); if (Lines.Count > 5000) Lines.RemoveRange(0, 1000); Sink?.Invoke(s); }
		public static void Log(object m) { Write(m == null ? "Null" : m.ToString()); }
		public static void LogWarning(object m) { Write("Warning: " + m); }
		public static void LogError(object m) { Write("Error: " + m); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
	}

	public static class Resources
	{
		/// <summary>The Resources/ folder: RESOURCES_PATH, or the one beside Game.slnx above the program.</summary>
		public static string Root = Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? FindRoot();
		static string FindRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return Path.Combine(d.FullName, "Resources");
			return "Resources";
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			GameObject prefab = Host.Prefab(path);
			if (prefab != null && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null) return null;
			if (type == typeof(Texture2D) || type == typeof(Texture) || file.EndsWith(".png"))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(file));
				t.name = Path.GetFileNameWithoutExtension(file);
				return t;
			}
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}
}

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }
	public struct NetworkPlayer
	{
		public string externalIP { get { return Network.ExternalIP; } }
	}
	// Stand-in for Unity's legacy networking: nothing connects; the machine's outside address is a setting.
	public static class Network
	{
		public static string ExternalIP = Environment.GetEnvironmentVariable("EXTERNAL_IP") ?? "127.0.0.1";
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
		public static NetworkConnectionError Connect(string host) { return NetworkConnectionError.ConnectionFailed; }
	}
}
