// Stands in for UnityEngine.Transform and RectTransform: the object tree and Unity's translate-rotate-scale pose.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		[NonSerialized] internal Transform par;
		[NonSerialized] internal readonly List<Transform> kids = new List<Transform>();

		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Link(p);
			if (worldPositionStays) { position = pos; rotation = rot; }
			Engine.Wake(go, true);
		}

		internal void Link(Transform p)
		{
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
		}

		// Takes over pose and links of the transform it replaces (GameObject.EnsureRect).
		internal void Take(Transform t)
		{
			lp = t.lp; lr = t.lr; ls = t.ls;
			par = t.par;
			if ((object)par != null) par.kids[par.kids.IndexOf(t)] = this;
			kids.AddRange(t.kids);
			foreach (var k in kids) k.par = this;
		}

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		/// <summary>Returns exactly what was set.</summary>
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => (object)par == null ? lp : par.TransformPoint(lp);
			set => lp = (object)par == null ? value : par.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => (object)par == null ? lr : par.rotation * lr;
			set => lr = (object)par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		// each local axis scaled by the parent's lossy scale after this transform's rotation
		public Vector3 lossyScale => (object)par == null ? ls : new Vector3(ls.x * axis(Vector3.right), ls.y * axis(Vector3.up), ls.z * axis(Vector3.forward));
		float axis(Vector3 a) => Vector3.Scale(par.lossyScale, lr * a).magnitude;

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return (object)par == null ? v : par.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)par != null) p = par.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;


		/// <summary>Rotates in local space, z then x then y degrees.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);

		/// <summary>Rotates angle degrees about the world-space axis through point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];

		/// <summary>A child by exact name (inactive ones too); "a/b" goes down a path; null when missing.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
				if ((t = t.kids.Find(k => k.name == part)) == null) return null;
			return t;
		}

		/// <summary>The direct children, as they are when the loop starts.</summary>
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		/// <summary>Stands for the local x and y (anchors are not modelled).</summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
	}
}
