// Stands in for the Unity player: loads the scenes, runs the frames and passes on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static Vector2 downPos;

	static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".skatepark");
		string start = "0";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--screen" && i + 1 < args.Length) {
				string[] wh = args[++i].Split('x', 'X');
				Engine.ScreenWidth = int.Parse(wh[0]);
				Engine.ScreenHeight = int.Parse(wh[1]);
			}
			else start = args[i];
		}
		Directory.CreateDirectory(data);
		Engine.DataPath = Path.GetFullPath(data);

		Engine.RegisterScene("Splash", Scenes.Splash);
		Engine.RegisterScene("SoloPark", SoloPark.Build);
		Engine.RegisterScene("BattlePark", BattlePark.Build);
		Engine.RegisterScene("ZDBExample", Scenes.ZDBExample);
		Engine.RegisterScene("MaxRecordTest", Scenes.MaxRecordTest);
		Prefabs.Register();

		string scene = null;
		Action<string> cmd = line => {
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
			if (Engine.CurrentScene != scene) {
				scene = Engine.CurrentScene;
				Console.WriteLine("scene: " + scene);
			}
		};
		if (start != "0" && start != "Splash") Engine.Step();	// only scene 0 starts at time 0; the others come after a frame
		cmd("scene " + start);
		string l;
		while ((l = Console.ReadLine()) != null && l.Trim() != "quit")
			cmd(l.Trim());
		PlayerPrefs.Save();
		return 0;
	}

	static void Run(string line)
	{
		if (line == "" || line.StartsWith("#")) return;
		int sp = line.IndexOf(' ');
		string c = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (c) {
		case "scene": Engine.LoadScene(arg); break;
		case "wait": Engine.Run(float.Parse(arg)); return;
		case "frames": for (int i = int.Parse(arg); i > 0; i--) Engine.Step(); return;
		case "click": {
			var go = Find(arg, g => g.GetComponent<Button>() != null && g.GetComponent<Button>().enabled);
			if (go == null) return;
			Engine.Click(go.GetComponent<Button>());
			break;
		}
		case "down": {
			var go = Find(arg, g => g.GetComponent<IPointerDownHandler>() != null);
			if (go == null) return;
			downPos = new Vector2(go.transform.position.x, go.transform.position.y);
			// The Unity player finds the pointer's target by raycasting a screen position through
			// the EventSystem, so covering UI can intercept it. Here the handler is called
			// straight on the named object, and the event position is that object's transform
			// position.
			go.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData(EventSystem.current) { position = downPos });
			break;
		}
		case "up": {
			if (a.Length < 3) { Console.WriteLine("error: usage: up PATH DX DY"); return; }
			string path = string.Join(" ", a.Take(a.Length - 2));
			var go = Find(path, g => g.GetComponent<IPointerUpHandler>() != null);
			if (go == null) return;
			var pos = downPos + new Vector2(float.Parse(a[a.Length - 2]), float.Parse(a[a.Length - 1]));
			go.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData(EventSystem.current) { position = pos });
			break;
		}
		case "type": {
			var go = Find(a.Length > 0 ? a[0] : "", g => g.GetComponent<InputField>() != null);
			if (go == null) return;
			var f = go.GetComponent<InputField>();
			f.text = arg.Substring(a[0].Length).Trim();
			f.onEndEdit.Invoke(f.text);
			break;
		}
		case "key": Engine.Key(ParseKey(arg)); break;
		case "keydown": Engine.KeyDown(ParseKey(arg)); break;
		case "keyup": Engine.KeyUp(ParseKey(arg)); break;
		case "stick": Engine.SetAxis(a[0], float.Parse(a[1])); break;
		case "mouse": {
			if (a.Length < 3 || !(a[0] == "down" || a[0] == "move" || a[0] == "up")) { Console.WriteLine("error: usage: mouse down|move|up X Y"); return; }
			bool? down = a[0] == "move" ? (bool?)null : a[0] == "down";
			Engine.Mouse(0, down, new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0));
			break;
		}
		case "gui":
			if (!Engine.GuiTexts.Contains(arg)) { Console.WriteLine("error: no gui button: " + arg); return; }
			Engine.PressGui = arg;
			break;
		case "show": {
			var go = Find(arg, g => true, false);
			var tx = go == null ? null : go.GetComponent<Text>();	// a coloured text also tells its colour
			if (go != null)
				Console.WriteLine(arg + ": active=" + (go.activeInHierarchy ? "true" : "false") + " text=" + OneLine(TextOf(go))
					+ (tx != null && tx.color != Color.white ? " color=" + tx.color : ""));
			return;
		}
		case "screen": Screen(); return;
		default: Console.WriteLine("error: unknown command: " + line); return;
		}
		// Unlike the Unity player, which runs frames on its own clock, this loop advances the
		// scene only when told: one frame after each command that does not return early, plus
		// those run by wait and frames.
		Engine.Step();
	}

	static KeyCode ParseKey(string k)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), k, true);
	}

	// Every active text, one line each: "ui PATH: ...", "mesh PATH: ...", "input PATH: ...", "gui: ...".
	static void Screen()
	{
		foreach (var go in Engine.SceneObjects()) {
			if (!go.activeInHierarchy) continue;
			var t = go.GetComponent<Text>();
			if (t != null && t.enabled) Lines("ui " + PathOf(go), t.text);
			var m = go.GetComponent<TextMesh>();
			var r = go.GetComponent<Renderer>();
			if (m != null && (r == null || r.enabled)) Lines("mesh " + PathOf(go), m.text);
			var f = go.GetComponent<InputField>();
			if (f != null && f.enabled) Lines("input " + PathOf(go), f.text);
		}
		foreach (var s in Engine.GuiTexts) Lines("gui", s);
		Console.WriteLine("audio: " + (AudioListener.pause ? "off" : "on"));
	}

	static void Lines(string prefix, string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		foreach (var s in text.Replace("\r\n", "\n").Split('\n'))
			Console.WriteLine(prefix + ": " + s);
	}

	static string OneLine(string s)
	{
		return (s ?? "").Replace("\r\n", "\n").Replace("\n", " | ");
	}

	static string TextOf(GameObject go)
	{
		var f = go.GetComponent<InputField>();
		if (f != null) return f.text;
		var t = go.GetComponent<Text>();
		if (t != null) return t.text;
		var m = go.GetComponent<TextMesh>();
		if (m != null) return m.text;
		t = go.GetComponentInChildren<Text>();	// a button's label
		return t != null ? t.text : "";
	}

	static string PathOf(GameObject go)
	{
		string p = go.name;
		for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	// By full hierarchy path, else by path suffix or unique name, among objects passing the filter;
	// active ones only, unless onlyActive is false (show). "PATH#N" picks the N-th of several (scene order, from 1),
	// e.g. one of a list's "TrickBar(Clone)" rows. Prints an error and returns null if none or many.
	static GameObject Find(string path, Func<GameObject, bool> ok, bool onlyActive = true)
	{
		int hash = path.LastIndexOf('#'), nth = 0;
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
		var all = Engine.SceneObjects().Where(ok).ToList();
		var hits = all.Where(g => PathOf(g) == path).ToList();
		if (hits.Count == 0) hits = all.Where(g => PathOf(g).EndsWith("/" + path)).ToList();
		var active = hits.Where(g => g.activeInHierarchy).ToList();
		if (active.Count > 0 || onlyActive) hits = active;
		if (nth > 0 ? nth <= hits.Count : hits.Count == 1) return hits[Math.Max(nth, 1) - 1];
		Console.WriteLine(hits.Count == 0 ? "error: not found: " + path : "error: ambiguous: " + path + " (" + hits.Count + " found)");
		return null;
	}
}
