// Stands in for UnityEngine.GameObject: components, active flags, tags, layers, messages and scene queries.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Holds a list of components whose first entry is the transform, adds itself to Engine.objects
	/// when built, and wakes its behaviours through Engine.Wake when it is activated or gains a
	/// component.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, asset;

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public bool activeSelf => active;
		public bool activeInHierarchy => ActiveChain && InScene;
		internal bool ActiveChain => active && ((object)transform.par == null || transform.par.go.ActiveChain);
		internal bool InScene { get { var t = transform; while ((object)t.par != null) t = t.par; return !destroyed && !t.go.asset; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Wake(this, true);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(UIBehaviour).IsAssignableFrom(type) || type == typeof(RectTransform)) EnsureRect();
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Wake(this, false);
			return c;
		}

		// UI components live on RectTransforms, as in Unity.
		void EnsureRect()
		{
			if (transform is RectTransform) return;
			var r = new RectTransform();
			r.Take(transform);
			transform.destroyed = true;
			components[0] = r;
			r.go = this;
			transform = r;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default;
		}

		/// <summary>Depth first, this object first; inactive objects are skipped unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			if (includeInactive || ActiveChain) Collect(r, includeInactive);
			return r.ToArray();
		}

		void Collect<T>(List<T> r, bool all)
		{
			r.AddRange(components.OfType<T>());
			foreach (var k in transform.kids) if (all || k.go.active) k.go.Collect(r, all);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; (object)t != null; t = t.par)
				foreach (var c in t.go.components) if (c is T x) return x;
			return default;
		}

		/// <summary>Calls the method (any access, most derived, with or without the argument) on every MonoBehaviour here.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray()) if (c is MonoBehaviour m && Engine.Send(m, methodName, value)) got = true;
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Matches the whole name only, while Unity's Find also accepts a slash-separated path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// Nothing here checks that the tag is defined, while Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
