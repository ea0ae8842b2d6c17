// The player's input and screen: frames, taps, drags, keys and GUI clicks, and what the screen
// shows. Used by the host's input lines and by the tests alike.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
	/// <summary>
	/// Length of one simulated frame, 1/30 s. Every input helper advances time in whole frames of
	/// it, so a Tap costs four frames and a Drag fourteen.
	/// </summary>
	public const float FRAME = 1f / 30f;

	/// <summary>A fresh engine with the scene builders, prefs in the file (or in memory), the scene loaded.</summary>
	public static void Start(string scene, string prefsFile)
	{
		// The engine is reset and the report flag cleared before anything else, so a second Start
		// in the same process reports its own end.
		Engine.Reset();
		s_bReported = false;
		PlayerPrefs.Reset(prefsFile);
		// The prefs, the builder and the achievement ids are all in place before LoadLevel, which
		// runs last.
		Engine.SceneBuilder = Scenes.Build;
		// The game's achievements as set up on the Game Center service.
		GameCenterBinding.AchievementIds.Clear();
		// Ids come out as JD_ plus the letter and a two-digit number: JD_E01 to JD_E07, then the
		// M, H and S ids, 25 in all. AchievementPopup in Scenes.Menu builds its pages from the
		// same table.
		foreach (KeyValuePair<string, int> kind in new Dictionary<string, int> { { "E", 7 }, { "M", 9 }, { "H", 4 }, { "S", 5 } })
			for (int i = 1; i <= kind.Value; i++)
				GameCenterBinding.AchievementIds.Add("JD_" + kind.Key + i.ToString("D2"));
		Engine.LoadLevel(scene);
	}

	public static bool Ended { get { return Engine.MissingScene != null || Engine.QuitRequested; } }

	public static void Wait(float seconds) { Engine.Run(seconds, FRAME); }
	public static void Frame() { Engine.Step(FRAME); }

	/// <summary>Screen point of an object: its first active match by name, seen by the nearest camera whose culling mask holds its layer.</summary>
	public static Vector3 ScreenPoint(string target)
	{
		// A target of exactly two invariant-culture numbers, such as "120,40", is taken as a
		// screen point as it stands and gives (120, 40, 0). Anything else is looked up by name.
		string[] xy = target.Split(',');
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
			&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			return new Vector3(x, y, 0f);
		GameObject go = Find(target);
		if (go == null) throw new ArgumentException("nothing named " + target + " is shown");
		Camera cam = CameraFor(go);
		if (cam == null) throw new ArgumentException("no camera shows " + target);
		// The collider's bounds centre is used when there is one, so the tap lands in the middle
		// of the hit area. z is dropped because only the screen position matters.
		Vector3 p = cam.WorldToScreenPoint(go.collider != null ? go.collider.bounds.center : go.transform.position);
		return new Vector3(p.x, p.y, 0f);
	}

	public static GameObject Find(string name)
	{
		GameObject found = null;
		// Enabled colliders are searched first, so an object that can be hit wins over another of
		// the same name. The fallback, GameObject.Find, returns only active objects.
		foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			if (c.enabled && c.gameObject.name == name) { found = c.gameObject; break; }
		return found ?? GameObject.Find(name);
	}

	public static Camera CameraFor(GameObject go)
	{
		Camera[] cams = Camera.allCameras;
		// Returns the last camera in Camera.allCameras whose culling mask has the object's layer
		// bit; layer 8, for example, tests bit 256. Camera.main is the fallback and may be null,
		// which callers check.
		for (int i = cams.Length - 1; i >= 0; i--)
			if ((cams[i].cullingMask & (1 << go.layer)) != 0) return cams[i];
		return Camera.main;
	}

	/// <summary>One finger on the touch screen; as on the device, the mouse follows it.</summary>
	static void Finger(Vector3 p, Vector3 previous, TouchPhase phase)
	{
		Engine.SetMousePosition(p);
		// Button 0 stays down for Began and Moved and is up on Ended. The touch's delta is the
		// step since the previous point.
		Engine.SetMouseButton(0, phase != TouchPhase.Ended);
		Engine.SetTouches(Engine.MakeTouch(0, p, p - previous, phase));
		Frame();
	}

	public static void Tap(string target)
	{
		Vector3 p = ScreenPoint(target);
		// A frame with the pointer in place but no press comes first. After the release the
		// touches are cleared and one more frame runs, so the next input starts with no finger
		// down.
		Engine.SetMousePosition(p);
		Frame();
		Finger(p, p, TouchPhase.Began);
		Finger(p, p, TouchPhase.Ended);
		Engine.SetTouches();
		Frame();
	}

	public static void Drag(string from, string to)
	{
		Vector3 a = ScreenPoint(from), b = ScreenPoint(to), last = a;
		Engine.SetMousePosition(a);
		Frame();
		Finger(a, a, TouchPhase.Began);
		// Ten Moved steps of a tenth each: from (0,0) to (100,0) they land at 10, 20 and so on up
		// to 100, each with delta 10, followed by Ended at the end point with zero delta.
		for (int i = 1; i <= 10; i++)
		{
			Vector3 p = Vector3.Lerp(a, b, i / 10f);
			Finger(p, last, TouchPhase.Moved);
			last = p;
		}
		Finger(b, b, TouchPhase.Ended);
		Engine.SetTouches();
		Frame();
	}

	public static void Key(KeyCode key)
	{
		Engine.SetKey(key, true);
		Frame();
		Engine.SetKey(key, false);
		Frame();
	}

	public static void Click(string text)
	{
		Engine.ClickGUI(text);
		Frame();
	}

	/// <summary>Runs one input line and returns what it printed.</summary>
	public static string Command(string line)
	{
		// Only the first space splits, so the argument keeps its inner spaces. A bare command gets
		// an empty argument.
		string[] p = line.Split(new[] { ' ' }, 2);
		string arg = p.Length > 1 ? p[1].Trim() : "";
		switch (p[0])
		{
			case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "tap": Tap(arg); break;
			case "drag":
				// The drag argument must read "from to to". Without the " to " separator ft[1] is
				// out of range and the call throws.
				string[] ft = arg.Split(new[] { " to " }, StringSplitOptions.None);
				Drag(ft[0].Trim(), ft[1].Trim());
				break;
			// The key name is parsed ignoring case, so "key escape" presses KeyCode.Escape.
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
			case "click": Click(arg); break;
			case "type":
				string[] ot = arg.Split(new[] { " => " }, StringSplitOptions.None);
				Engine.TypeGUI(ot[0], ot[1]);
				Frame();
				break;
			// show and unknown lines return at once, with no frame run and no end report.
			case "show": return Show();
			case "pause": Engine.Broadcast("OnApplicationPause", true); break;
			default: return "unknown command: " + line + "\n";
		}
		// After every input step the end report is appended once the run has ended.
		return Ended ? EndReport() : "";
	}

	static bool s_bReported;
	public static string EndReport()
	{
		if (s_bReported) return "";
		StringBuilder sb = new StringBuilder();
		foreach (string url in Engine.OpenedURLs) sb.AppendLine("opened " + url);
		if (Engine.MissingScene != null) sb.AppendLine("scene " + Engine.MissingScene + " has no builder yet: stopping");
		if (Engine.QuitRequested) sb.AppendLine("quit");
		// The flag follows Ended rather than being set outright, so a call made before the end
		// doesn't silence the report that comes later.
		s_bReported = Ended;
		return sb.ToString();
	}

	/// <summary>What the screen shows: the scene, GUI textures, texts, and the tappable objects.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName);
		foreach (Object o in Object.FindObjectsOfType(typeof(GUITexture)))
		{
			GUITexture g = (GUITexture)o;
			if (g.enabled && g.color.a > 0f)
				sb.AppendLine("image " + g.name + " " + (g.texture != null ? g.texture.name : "-") + " alpha " + g.color.a.ToString("0.00", CultureInfo.InvariantCulture));
		}
		foreach (string control in Engine.GUIShown) sb.AppendLine("gui " + control);
		foreach (Object o in Object.FindObjectsOfType(typeof(TextMesh)))
		{
			TextMesh t = (TextMesh)o;
			Renderer r = t.GetComponent<Renderer>();
			if (r == null || r.enabled) sb.AppendLine("text " + t.name + ": " + t.text);
		}
		foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
		{
			Collider c = (Collider)o;
			Camera cam = CameraFor(c.gameObject);
			if (!c.enabled || cam == null) continue;
			Vector3 s = cam.WorldToScreenPoint(c.bounds.center);
			// Colliders behind the camera (negative z) or outside the screen rectangle are left
			// out. The rest print whole-pixel coordinates in the "x,y" form ScreenPoint accepts,
			// with (hidden) when the renderer is off, although the collider still takes taps.
			if (s.z < 0f || s.x < 0f || s.y < 0f || s.x > Screen.width || s.y > Screen.height) continue;
			Renderer r = c.GetComponent<Renderer>();
			sb.AppendLine("tap " + c.name + " at " + s.x.ToString("0", CultureInfo.InvariantCulture) + "," + s.y.ToString("0", CultureInfo.InvariantCulture)
				+ (r != null && !r.enabled ? " (hidden)" : ""));
		}
		return sb.ToString();
	}
}
