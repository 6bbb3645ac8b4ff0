// Stands in for UnityEngine.Component, Behaviour, MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool on = true;

		/// <summary>Stops Update and FixedUpdate (not Invoke, coroutines or messages); fires OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; if ((object)go != null) Engine.Wake(go, false); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;

		/// <summary>Calls the parameterless method methodName after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(x => ReferenceEquals(x.mb, this) && x.name == methodName);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(x => ReferenceEquals(x.mb, this) && x.name == methodName);

		/// <summary>Runs routine up to its first yield now, the rest in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double at;
		internal int frame;
		internal bool eof, done;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// progress is fixed at 1 in this stub, as if every operation had already finished, whereas
		/// in Unity it rises from 0 toward 1 while the operation runs.
		/// </summary>
		public float progress => 1f;
	}
}
