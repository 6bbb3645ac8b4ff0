// Stands in for UnityEngine.Time, Input, KeyCode, Touch and the standard assets' CrossPlatformInputManager.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Time moves by a fixed step each Engine frame, and Input serves key and mouse state that
	/// Engine applies in BeginFrame and clears in EndFrame.
	/// </summary>
	public static class Time
	{
		/// <summary>0.02 * timeScale in a frame; the fixed step inside FixedUpdate.</summary>
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>Scaled seconds since start.</summary>
		public static float time => (float)StandIn.Engine.now;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mHeld = new bool[3], mDown = new bool[3], mUp = new bool[3];
		internal static readonly List<(KeyCode key, bool down)> queued = new List<(KeyCode, bool)>();
		internal static readonly List<KeyCode> upLater = new List<KeyCode>();
		internal static readonly List<(int button, bool? down, Vector3 pos)> mouseQueue = new List<(int, bool?, Vector3)>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => mHeld[button];
		public static bool GetMouseButtonDown(int button) => mDown[button];
		public static bool GetMouseButtonUp(int button) => mUp[button];
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Always zero here, so touch code never runs, while Unity reports the touches actually
		/// present.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;

		// The host's events take effect at the start of a frame; Engine.Key releases one frame later.
		internal static void BeginFrame()
		{
			foreach (var (k, d) in queued)
				if (d ? held.Add(k) : held.Remove(k)) (d ? down : up).Add(k);
			queued.Clear();
			foreach (var k in upLater) queued.Add((k, false));
			upLater.Clear();
			foreach (var (b, d, p) in mouseQueue)
			{
				mousePosition = p;
				if (d == null || mHeld[b] == d) continue;
				mHeld[b] = d.Value;
				(d.Value ? mDown : mUp)[b] = true;
			}
			mouseQueue.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			for (int i = 0; i < 3; i++) mDown[i] = mUp[i] = false;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The value the host set with Engine.SetAxis, else 0.</summary>
		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
	}
}
