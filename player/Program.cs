// The example host: it does the engine's part. It builds each scene's root objects, runs the frames
// and passes a user's commands in, one a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
	public const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		Start();
		Console.WriteLine("Ready: click NAME, touch NAME FRAMES [DX DY], key KEYCODE, event NAME METHOD, frames N, wait SECONDS, show [NAME], quit");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			try
			{
				Console.Write(Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		if (!Engine.QuitRequested)
			Engine.Quit();
	}

	/// <summary>Starts the game's server stand-in on its file beside the save, registers the scene builders and opens the Logo scene.</summary>
	public static void Start()
	{
		WWW.hostAliases["gameapi.example"] = GameServer.Start(System.IO.Path.Combine(Application.persistentDataPath, "GameServer.json"));
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene("Logo");
		Engine.Frame(FrameTime);
	}

	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Run(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "click":
				Click(Require(arg));
				Frames(1);
				return "";
			case "touch":
				Touch(Require(arg), words.Length > 2 ? int.Parse(words[2]) : 1,
					words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0f,
					words.Length > 4 ? float.Parse(words[4], CultureInfo.InvariantCulture) : 0f);
				return "";
			case "key":
				Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Frames(1);
				return "";
			case "event":
				Require(arg).SendMessage(words[2], null, SendMessageOptions.RequireReceiver);
				Frames(1);
				return "";
			case "frames":
				Frames(int.Parse(arg));
				return "";
			case "wait":
				Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime));
				return "";
			case "show":
				return Show(arg);
			default:
				return "! unknown command " + words[0] + "\n";
		}
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
			Engine.Frame(FrameTime);
	}

	/// <summary>The active object of that name, or of that path (its end); NAME#N is the Nth of them in the order that show prints.</summary>
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth))
			return Roots().SelectMany(InHierarchy).Where(t => Named(t, name.Substring(0, hash)))
				.Select(t => t.gameObject).ElementAtOrDefault(nth - 1);
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => Named(t, name)).Select(t => t.gameObject).LastOrDefault();
	}

	static bool Named(Transform t, string name)
	{
		return t.name == name || (name.Contains('/') && Path(t).EndsWith("/" + name));
	}

	static IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
	}

	static IEnumerable<Transform> InHierarchy(Transform t)
	{
		if (!t.gameObject.activeInHierarchy)
			return Enumerable.Empty<Transform>();
		return new[] { t }.Concat(t.Cast<Transform>().SelectMany(InHierarchy));
	}

	static GameObject Require(string name)
	{
		return Find(name) ?? throw new ArgumentException("no active object named " + name);
	}

	static string Path(Transform t)
	{
		return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
	}

	/// <summary>A tap, as a finger gives it: NGUI objects get OnPress and OnClick; others get a mouse press at their place on screen.</summary>
	public static void Click(GameObject go)
	{
		if (go.GetComponent<Collider>() != null && go.layer == LayerMask.NameToLayer("UI"))
			UICamera.Tap(go);
		else
		{
			Input.SetMouse(UICamera.ScreenPoint(go), true);
			Frames(1);
			Input.SetMouse(UICamera.ScreenPoint(go), false);
		}
	}

	/// <summary>Holds a finger for that many frames on the object's centre on screen (its collider's, if it has one), or dx, dy pixels from it.</summary>
	public static void Touch(GameObject go, int frames, float dx = 0f, float dy = 0f)
	{
		var box = go.GetComponent<Collider>();
		var cam = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0) ?? Camera.main;
		var centre = box != null && cam != null ? cam.WorldToScreenPoint(box.bounds.center) : UICamera.ScreenPoint(go);
		var at = centre + new Vector3(dx, dy, 0f);
		for (int i = 0; i < frames; i++)
		{
			Input.SetTouches(new UnityEngine.Touch { position = at, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary });
			Frames(1);
		}
		Input.SetTouches(new UnityEngine.Touch { position = at, phase = TouchPhase.Ended });
		Frames(1);
		Input.SetTouches();
	}

	/// <summary>The screen as text: active objects with their label texts, sprite names and widths.</summary>
	public static string Show(string name)
	{
		var text = new StringBuilder();
		var roots = name == null ? Roots() : new[] { Require(name).transform };
		foreach (var root in roots)
			Describe(root, 0, text);
		return text.ToString();
	}

	static void Describe(Transform t, int depth, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		text.Append(' ', depth * 2).Append(t.name);
		var label = t.GetComponent<UILabel>();
		if (label != null)
			text.Append(" \"").Append(label.text).Append('"');
		var sprite = t.GetComponent<UISprite>();
		if (sprite != null)
			text.Append(" [").Append(sprite.spriteName).Append(' ').Append(sprite.width).Append(']');
		text.Append('\n');
		foreach (Transform child in t)
			Describe(child, depth + 1, text);
	}
}
