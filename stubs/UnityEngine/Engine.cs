// Stands in for the Unity player loop: scenes, frames, life-cycle messages, input and output, driven by the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "StandInData");

		/// <summary>Application.persistentDataPath; PlayerPrefs reload from here when next used.</summary>
		public static string DataPath { get => dataPath; set { PlayerPrefs.Reset(); dataPath = value; } }
		public static Action<string> Out = Console.WriteLine;
		public static int ScreenWidth { get; set; } = 1920;
		public static int ScreenHeight { get; set; } = 1080;
		public static bool PointerOverUI { get; set; }
		/// <summary>The GUI.Button with this text returns true in the next OnGUI pass.</summary>
		public static string PressGui { get; set; }
		/// <summary>Every GUI.Label/Button text drawn in the last OnGUI pass.</summary>
		public static List<string> GuiTexts { get; } = new List<string>();
		public static int Frame { get; private set; }
		public static string CurrentScene { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();	// creation order
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(MonoBehaviour mb, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<string> adCallbacks = new List<string>();
		internal static double now;
		static double fixedOwed;	// scaled time not yet run by FixedUpdate and physics
		internal static bool inStep;
		internal static string pendingScene;
		static bool live, building, needWake, inEof;

		/// <summary>Build order is registration order; registering a name again replaces its build.</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) scenes.Add((name, build));
			else scenes[i] = (name, build);
		}

		/// <summary>Replaces the scene's objects with the ones build makes, then wakes them in creation order.</summary>
		public static void LoadScene(string nameOrIndex)
		{
			pendingScene = null;
			int i = int.TryParse(nameOrIndex, out int n) ? n : scenes.FindIndex(s => s.name == nameOrIndex);
			if (i < 0 || i >= scenes.Count) throw new ArgumentException("no scene " + nameOrIndex);
			foreach (var g in objects.ToArray()) if ((object)g.transform.par == null && g.InScene) Kill(g);
			objects.RemoveAll(g => g.destroyed);
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			CurrentScene = scenes[i].name;
			building = true;
			try { scenes[i].build(); }
			finally { building = false; }
			live = true;
			WakeAll();
		}

		public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToList();

		/// <summary>Takes a built tree out of the scene: it survives scene loads and gets no messages.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			root.asset = true;
			return root;
		}

		public static void RegisterResource(string path, Object asset) => resources[path] = asset;

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / 0.02 - 1e-4); i > 0; i--) Step();
		}

		/// <summary>One frame of 0.02 s of scaled time.</summary>
		public static void Step()
		{
			inStep = live = true;
			Frame++;
			if (needWake) WakeAll();
			Input.BeginFrame();
			var ads = adCallbacks.ToArray();
			adCallbacks.Clear();
			foreach (var arg in ads)
				foreach (var g in objects.ToArray())
					if (g.InScene) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour m) Send(m, "AdSuccessCallBack", arg);
			// As in Unity, the fixed step follows scaled time: at timeScale 0.3 one frame in about three and a third.
			for (fixedOwed += 0.02 * Time.timeScale; fixedOwed > 0.02 - 1e-6; fixedOwed -= 0.02)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				StartAll();
				ForAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = 0.02f * Time.timeScale;
			now += 0.02 * Time.timeScale;
			StartAll();
			ForAll("Update");
			foreach (var x in invokes.Where(x => x.due <= now + 1e-6).ToArray())
			{
				int k = invokes.IndexOf(x);
				if (k < 0) continue;
				invokes.RemoveAt(k);
				if (!x.mb.destroyed) Call(x.mb, x.name);
			}
			invokes.RemoveAll(x => x.mb.destroyed);
			RunCoroutines(false);
			GuiTexts.Clear();
			ForAll("OnGUI");
			PressGui = null;
			RunCoroutines(true);
			while (destroyQueue.Count > 0)
			{
				var q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in q)
				{
					if (o.destroyed) continue;
					if (o is GameObject g) { g.transform.Link(null); Kill(g); }
					else if (o is Component c && !(c is Transform)) { Bury(c); c.go.components.Remove(c); }
					else o.destroyed = true;
				}
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null) Guard(() => LoadScene(pendingScene));
			Input.EndFrame();
			PlayerPrefs.Flush();
			inStep = false;
		}

		// ---- input for the next frame ----
		public static void KeyDown(KeyCode k) => Input.queued.Add((k, true));
		public static void KeyUp(KeyCode k) => Input.queued.Add((k, false));
		/// <summary>Down in the next frame, up in the one after.</summary>
		public static void Key(KeyCode k) { KeyDown(k); Input.upLater.Add(k); }
		public static void SetAxis(string name, float v) => CrossPlatformInputManager.axes[name] = v;
		/// <summary>down: true presses, false releases, null only moves the pointer to screenPos.</summary>
		public static void Mouse(int button, bool? down, Vector3 screenPos) => Input.mouseQueue.Add((button, down, screenPos));

		public static void Click(Button b) => Guard(() => b.onClick.Invoke());

		// ---- life cycle ----
		static void StartAll()
		{
			for (int i = 0, n = objects.Count; i < n; i++)
			{
				var g = objects[i];
				for (int j = 0; j < g.components.Count && g.activeInHierarchy; j++)
					if (g.components[j] is MonoBehaviour m && m.awoken && !m.started && m.enabled)
					{
						m.started = true;
						Call(m, "Start");
					}
			}
		}

		static void ForAll(string message)
		{
			for (int i = 0, n = objects.Count; i < n; i++)
			{
				var g = objects[i];
				for (int j = 0; j < g.components.Count && g.activeInHierarchy; j++)
					if (g.components[j] is MonoBehaviour m && m.started && m.enabled) Call(m, message);
			}
		}

		static void WakeAll()
		{
			needWake = false;
			foreach (var g in objects.ToArray()) if (g.InScene) Wake(g, false);
		}

		/// <summary>Brings the object's behaviours in line with its state: Awake on first activation, OnEnable/OnDisable.</summary>
		internal static void Wake(GameObject g, bool deep)
		{
			if (!live || building) { needWake = true; return; }
			foreach (var c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour m) || m.destroyed) continue;
				if (g.activeInHierarchy && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
				bool want = g.activeInHierarchy && m.enabled && m.awoken;
				if (want && !m.onEnabled) { m.onEnabled = true; Call(m, "OnEnable"); }
				else if (!want && m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
			}
			if (deep) foreach (var k in g.transform.kids.ToArray()) Wake(k.go, true);
		}

		static void Kill(GameObject g)
		{
			foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
			foreach (var c in g.components.ToArray()) Bury(c);
			g.destroyed = true;
		}

		static void Bury(Component c)
		{
			if (c is MonoBehaviour m)
			{
				if (m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
				if (m.awoken) Call(m, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- coroutines ----
		internal static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Report(x); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.frame = Frame + 1;
				c.at = y is WaitForSeconds w ? now + w.seconds : 0;
				c.eof = y is WaitForEndOfFrame;
				if (c.eof && !inEof) c.frame = Frame;
				c.waitFor = y as Coroutine;
				return;
			}
		}

		static void RunCoroutines(bool eof)
		{
			inEof = eof;
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner.gameObject.activeInHierarchy) c.done = true;	// deactivation and Destroy stop coroutines
				else if (c.eof == eof && Frame >= c.frame && now + 1e-6 >= c.at && (c.waitFor == null || c.waitFor.done)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			inEof = false;
		}

		// ---- messages by reflection ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The most derived method of that name (any access) with no parameter, or one if oneArg.</summary>
		static MethodInfo Find(Type t, string name, bool oneArg)
		{
			if (methods.TryGetValue((t, name, oneArg), out var r)) return r;
			for (var k = t; r == null && k != typeof(MonoBehaviour); k = k.BaseType)
				r = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (oneArg ? 1 : 0));
			return methods[(t, name, oneArg)] = r;
		}

		internal static void Call(MonoBehaviour m, string name)
		{
			var mi = Find(m.GetType(), name, false);
			if (mi != null) Run(m, mi, null);
		}

		internal static bool Send(MonoBehaviour m, string name, object arg)
		{
			var mi = Find(m.GetType(), name, true);
			if (mi == null) return false;
			Run(m, mi, mi.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		static void Run(MonoBehaviour m, MethodInfo mi, object[] args)
		{
			try
			{
				if (mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) m.StartCoroutine(e);
			}
			catch (Exception x) { Report(x); }
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception x) { Report(x); }
		}

		// A script exception is logged and the frame goes on, as in Unity.
		static void Report(Exception x) => Out(x.ToString());

		internal static void Android(string method)
		{
			Out("android: " + method);
			if (method == "CashVideo") adCallbacks.Add("1");
			if (method == "CoinVideo") adCallbacks.Add("2");
		}
	}
}
