// Stands in for the Unity inspector's serialized references: fills the unassigned ones by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Binder
{
	static readonly Assembly game = typeof(Skater).Assembly;

	// Binds every game component of the loaded scene against the whole scene.
	public static void BindScene()
	{
		Bind(StandIn.Engine.SceneObjects().ToList(), true);
	}

	// Binds the game components of one tree (a prefab being built) against that tree; no placeholders there.
	public static void BindTree(GameObject root)
	{
		var all = new List<GameObject>();
		Collect(root.transform, all);
		Bind(all, false);
	}

	// Each unassigned serialized reference (public or [SerializeField], a Component or GameObject type) gets,
	// in this order: a descendant named after the field (nearest first, case ignored), a component of that
	// type on the same object, the one instance within the scope, else a new placeholder child named after
	// the field. Arrays are left alone; a Skater or a bare Transform is never made up (those are run-time state).
	static void Bind(List<GameObject> scope, bool make)
	{
		var all = new List<MonoBehaviour>();
		foreach (var go in scope)
			if (go.transform.parent == null || !scope.Contains(go.transform.parent.gameObject))
				all.AddRange(go.GetComponentsInChildren<MonoBehaviour>(true));
		foreach (var c in all)
			if (c.GetType().Assembly == game)
				foreach (var f in Fields(c.GetType()))
					if (IsEmpty(f.GetValue(c)))
						f.SetValue(c, Find(c, f, scope, make));
	}

	static IEnumerable<FieldInfo> Fields(Type t)
	{
		for (; t != null && t.Assembly == game; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized
					&& (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
					yield return f;
	}

	static bool IsEmpty(object v)
	{
		return v == null || (v is UnityEngine.Object o && o == null);
	}

	static object Find(Component c, FieldInfo f, List<GameObject> scope, bool make)
	{
		Type t = f.FieldType;
		var queue = new Queue<Transform>();
		foreach (Transform ch in c.transform) queue.Enqueue(ch);
		while (queue.Count > 0) {
			var tr = queue.Dequeue();
			if (string.Equals(tr.name, f.Name, StringComparison.OrdinalIgnoreCase)) {
				object v = Of(tr.gameObject, t);
				if (!IsEmpty(v)) return v;
			}
			foreach (Transform ch in tr) queue.Enqueue(ch);
		}
		object own = Of(c.gameObject, t);
		if (!IsEmpty(own) && t != typeof(GameObject) && t != typeof(Transform)) return own;
		var found = scope.Select(g => Of(g, t)).Where(v => !IsEmpty(v)).ToList();
		if (found.Count == 1 && t != typeof(GameObject) && t != typeof(Transform)) return found[0];
		if (!make || t == typeof(Transform) || typeof(Skater).IsAssignableFrom(t)) return null;
		var child = t == typeof(RectTransform) || c.transform is RectTransform
			? new GameObject(f.Name, typeof(RectTransform)) : new GameObject(f.Name);
		child.transform.SetParent(c.transform, false);
		scope.Add(child);
		if (t == typeof(GameObject)) return child;
		return Of(child, t) ?? child.AddComponent(t);
	}

	static object Of(GameObject go, Type t)
	{
		if (t == typeof(GameObject)) return go;
		var v = go.GetComponent(t);
		return IsEmpty(v) ? null : v;
	}

	static void Collect(Transform t, List<GameObject> all)
	{
		all.Add(t.gameObject);
		foreach (Transform ch in t) Collect(ch, all);
	}
}
