// Stands in for UnityEngine.Object: names, Unity's null rules, Instantiate (deep copy with reference remapping) and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objName;
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get => this is Component c && (object)c.go != null ? c.go.objName : objName;
			set { if (this is Component c && (object)c.go != null) c.go.objName = value; else objName = value; }
		}

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Equals here compares references only, so a destroyed object does not equal null, while
		/// Unity's Equals follows the same destroyed-equals-null rule as ==.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>Takes effect at the end of the frame (StandIn.Engine.Step).</summary>
		public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		/// <summary>Copies the object (a GameObject or a component's whole GameObject) under parent, keeping local pose.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if ((object)src == null)
			{
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return (T)o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject go = CloneTree(src, map, pairs);
			// This stub copies every component field that lacks NonSerialized, private fields and
			// property backing fields included, and copies plain objects deeply, whereas Unity
			// copies only serialized fields (public or marked SerializeField) and leaves the rest
			// as the new component's construction set them.
			foreach (var (a, b) in pairs) CopyFields(a, b, map, true);
			go.name = src.name + "(Clone)";
			go.transform.Link(parent);
			Engine.Wake(go, true);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.active = src.active;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			foreach (var c in src.components)
			{
				var n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) go.Attach(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var k in src.transform.kids) CloneTree(k.go, map, pairs).transform.Link(go.transform);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
				list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[t] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool serializedOnly)
		{
			foreach (var f in Fields(from.GetType()))
				if (!(serializedOnly && f.IsDefined(typeof(NonSerializedAttribute), false))) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		/// <summary>Objects in the copied tree map to their copies; containers and plain (non-System) objects are
		/// copied deeply; delegates are rebound to copied targets; other System objects are shared.</summary>
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Object) return v;
			if (v is Delegate d)
			{
				var list = d.GetInvocationList();
				if (list.Length > 1) return Delegate.Combine(list.Select(x => (Delegate)Copy(x, map)).ToArray());
				return d.Target != null && map.TryGetValue(d.Target, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
			}
			Type t = v.GetType();
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				map[v] = n;
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			string ns = t.Namespace ?? "";
			if (t.IsValueType ? !HasRefs(t) : ns.StartsWith("System") && !ns.StartsWith("System.Collections")) return v;
			object c = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);	// a boxed struct is copied in place
			if (!t.IsValueType) map[v] = c;
			CopyFields(v, c, map, false);
			return c;
		}

		static readonly Dictionary<Type, bool> refCache = new Dictionary<Type, bool>();

		static bool HasRefs(Type t)
		{
			if (t.IsPrimitive || t.IsEnum) return false;
			if (!t.IsValueType) return true;
			if (refCache.TryGetValue(t, out var r)) return r;
			refCache[t] = false;
			return refCache[t] = Fields(t).Any(f => HasRefs(f.FieldType));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
