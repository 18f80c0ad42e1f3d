// The host's part that Unity would play: runs frames and takes the player's typed actions, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	/// <summary>Runs one typed action; returns false when the game has ended.</summary>
	public static bool Do(string line, TextWriter output)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string rest = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "tap":
				float[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				Tap(p.Length > 1 ? p[0] : 0.5f, p.Length > 1 ? p[1] : 0.5f);
				break;
			case "drag":
				float[] d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				Drag(d[0], d[1], d[2], d[3]);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				Host.Frame();
				break;
			case "click":
				output.WriteLine(Click(rest));
				break;
			case "type":
				output.WriteLine(Type(rest));
				break;
			case "wait":
				Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				output.Write(Show());
				break;
			case "network":
				Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("commands: tap [x y], drag x1 y1 x2 y2, key NAME, click Class[@object].Method, type TEXT, wait SECONDS, show, network off|on, quit");
				return true;
		}
		Host.Run(0.2f);
		return !Host.QuitRequested;
	}

	static Vector2 At(float x, float y) { return new Vector2(x * Screen.width, y * Screen.height); }

	/// <summary>A touch at a point given as fractions of the screen (0..1, y from the bottom).</summary>
	public static void Tap(float x, float y)
	{
		Input.SetTouch(At(x, y), TouchPhase.Began);
		Host.Frame();
		Input.SetTouch(At(x, y), TouchPhase.Ended);
		Host.Frame();
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Input.SetTouch(At(x1, y1), TouchPhase.Began);
		Host.Frame();
		for (int i = 1; i <= 10; i++)
		{
			Input.SetTouch(At(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10), TouchPhase.Moved);
			Host.Frame();
		}
		Input.SetTouch(At(x2, y2), TouchPhase.Ended);
		Host.Frame();
	}

	/// <summary>Calls the method that a scene's button would call, on the active component of that class (Class@object: on that object).</summary>
	public static string Click(string target)
	{
		string[] parts = target.Split(new[] { ' ' }, 2);
		int dot = parts[0].LastIndexOf('.');
		if (dot < 0) return "click Class.Method";
		string type = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1), at = null;
		if (type.Contains('@')) { at = type.Substring(type.IndexOf('@') + 1); type = type.Substring(0, type.IndexOf('@')); }
		MonoBehaviour c = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == type && (at == null || b.name == at));
		if (c == null) return "no active " + type;
		// a button's, toggle's or input's callback takes nothing (NGUI's EventDelegate.Callback, the OnClick message); a plugin's answer brings its message
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 0);
		if (m == null || parts.Length > 1) return type + " has no " + method + " that a button calls";
		try { m.Invoke(m.IsStatic ? null : c, null); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		return "clicked " + parts[0];
	}

	/// <summary>Types into the focused input: the active one.</summary>
	public static string Type(string text)
	{
		UIInput input = UnityEngine.Object.FindObjectsOfType<UIInput>().FirstOrDefault();
		if (input == null) return "no input to type into";
		input.value = text;
		return "typed into " + input.name;
	}

	/// <summary>What the screen shows: the active objects with the game's components, and their labels, inputs, toggles that are on and
	/// images (an image's alpha or fill when not whole).</summary>
	public static string Show()
	{
		StringWriter s = new StringWriter();
		s.WriteLine("[" + Application.loadedLevelName + "]");
		foreach (GameObject root in Host.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				List<string> what = t.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(Title).Assembly).Select(c => "(" + c.GetType().Name + ")").ToList();
				UILabel label = t.GetComponent<UILabel>();
				UIInput input = t.GetComponent<UIInput>();
				UIWidget image = (UIWidget)t.GetComponent<UITexture>() ?? t.GetComponent<UISprite>();
				if (label != null && !string.IsNullOrEmpty(label.text)) what.Add("\"" + label.text + "\"");
				if (input != null) what.Add("input \"" + input.value + "\"");
				if (t.GetComponent<UIToggle>() != null && t.GetComponent<UIToggle>().value) what.Add("on");
				if (image != null && image.alpha < 1) what.Add("alpha " + image.alpha.ToString("0.00", CultureInfo.InvariantCulture));
				if (image is UISprite && ((UISprite)image).fillAmount < 1) what.Add("fill " + ((UISprite)image).fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
				if (what.Count > 0) s.WriteLine(Path(t) + " " + string.Join(" ", what));
			}
		return s.ToString();
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
