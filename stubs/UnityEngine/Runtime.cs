// Stand-in for the Unity engine's runtime services: Time, Input, Application, Screen, Debug,
// PlayerPrefs and the iPhone input and settings types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// These are engine-driven globals. Time.BeginFrame advances the clocks, and Input.EndFrame
	/// snapshots keys and buttons so the Down and Up queries compare against the previous frame.
	/// Application forwards level loads and quits to Engine, and Debug collects every line in
	/// Engine.Log. PlayerPrefs mirrors its store into a tab-separated file.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Unity smooths this over recent frames, but here it is the raw deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }

		internal static void Reset() { deltaTime = 0f; time = 0f; realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
		internal static void BeginFrame(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum iPhoneTouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum iPhoneScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public struct Touch
	{
		internal int m_nFingerId, m_nTapCount;
		internal Vector2 m_vPosition, m_vDelta;
		internal TouchPhase m_ePhase;
		public int fingerId { get { return m_nFingerId; } }
		public Vector2 position { get { return m_vPosition; } }
		public Vector2 deltaPosition { get { return m_vDelta; } }
		/// <summary>
		/// Unity gives the time since this touch last changed, but here every touch reports the
		/// frame's deltaTime.
		/// </summary>
		public float deltaTime { get { return Time.deltaTime; } }
		public int tapCount { get { return m_nTapCount; } }
		public TouchPhase phase { get { return m_ePhase; } }
	}

	public sealed class Input
	{
		internal static Vector3 s_vMouse;
		internal static bool[] s_bMouse = new bool[3], s_bMousePrev = new bool[3];
		internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysPrev = new HashSet<KeyCode>();
		internal static Vector3 s_vAcceleration = new Vector3(0f, 0f, -1f);
		internal static Touch[] s_Touches = new Touch[0];

		internal static void Reset()
		{
			s_vMouse = Vector3.zero; s_bMouse = new bool[3]; s_bMousePrev = new bool[3];
			s_Keys.Clear(); s_KeysPrev.Clear(); s_vAcceleration = new Vector3(0f, 0f, -1f); s_Touches = new Touch[0];
		}
		internal static void EndFrame()
		{
			Array.Copy(s_bMouse, s_bMousePrev, 3);
			s_KeysPrev = new HashSet<KeyCode>(s_Keys);
		}

		public static Vector3 mousePosition { get { return s_vMouse; } }
		public static bool GetMouseButton(int button) { return s_bMouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_bMouse[button] && !s_bMousePrev[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_bMouse[button] && s_bMousePrev[button]; }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_KeysPrev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_Keys.Contains(key) && s_KeysPrev.Contains(key); }
		public static bool anyKey { get { return s_Keys.Count > 0 || s_bMouse[0] || s_bMouse[1] || s_bMouse[2]; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 acceleration { get { return s_vAcceleration; } }
		/// <summary>
		/// Always LandscapeLeft here, unlike Unity, which reports the device's physical
		/// orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
		public static bool multiTouchEnabled { get; set; }
	}

	public static class iPhoneInput
	{
		public static Vector3 acceleration { get { return Input.acceleration; } }
		public static DeviceOrientation orientation { get { return Input.deviceOrientation; } }
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken = true;
		public static iPhoneScreenOrientation screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 320;
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Engine.s_PendingLoads.Count > 0; } }
		/// <summary>
		/// Unity gives false in the editor outside Play mode, but here it is always true.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		/// <summary>The player runs as the editor does, on a desktop.</summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsEditor;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }
		public static void Quit() { Engine.QuitRequested = true; }
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string s = kind + Convert.ToString(message, CultureInfo.InvariantCulture);
			Engine.Log.Add(s);
			if (kind != "") Engine.Errors.Add(s);
			if (Engine.EchoLog) Console.Error.WriteLine(s);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("", "Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		/// <summary>
		/// These are empty in this stub, whereas Unity draws these lines in the Scene view and
		/// Break pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static void Break() { }
	}

	/// <summary>Key/value store; kept in a file when the host gives one, else in memory.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_File;

		/// <summary>Empties the store and, with a file, loads it from there and writes back to it.</summary>
		public static void Reset(string file)
		{
			s_Values.Clear();
			s_File = file;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				if (p[0] == "i") s_Values[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") s_Values[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else s_Values[k] = v;
			}
		}
		static void Write()
		{
			if (s_File == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in s_Values)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
					+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(s_File, lines);
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		/// <summary>
		/// Each setter rewrites the whole file at once, unlike Unity, which writes to disk on Save
		/// or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { s_Values[key] = value; Write(); }
		public static void SetFloat(string key, float value) { s_Values[key] = value; Write(); }
		public static void SetString(string key, string value) { s_Values[key] = value ?? ""; Write(); }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (s_Values.Remove(key)) Write(); }
		public static void DeleteAll() { s_Values.Clear(); Write(); }
		public static void Save() { Write(); }
	}
}
