// Stands in for UnityEngine physics: colliders, Rigidbody, Physics queries and a plain fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public abstract class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();

		public Collider() { all.Add(this); }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
		internal abstract Shape World();

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!Live) return false;
			Shape s = World();
			if (!s.Cast(ray.origin, ray.direction, 0f, maxDistance, out float t)) return false;
			hitInfo = Physics.Hit(this, s, ray.origin, ray.direction, 0f, t);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape World()
		{
			Transform t = transform;
			return Shape.Box(t.TransformPoint(center), t.rotation, Shape.Abs(Vector3.Scale(size * 0.5f, t.lossyScale)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Shape World()
		{
			Transform t = transform;
			Vector3 s = Shape.Abs(t.lossyScale), c = t.TransformPoint(center);
			return Shape.Capsule(c, c, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>0, 1, 2: the X, Y or Z axis.</summary>
		public int direction { get; set; } = 1;

		internal override Shape World()
		{
			Transform t = transform;
			Vector3 s = Shape.Abs(t.lossyScale), axis = Vector3.zero;
			axis[direction] = 1f;
			float r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float half = Math.Max(height * 0.5f * s[direction] - r, 0f);
			Vector3 c = t.TransformPoint(center), u = t.rotation * axis * half;
			return Shape.Capsule(c - u, c + u, r);
		}
	}

	/// <summary>A collider in world space: an oriented box, or a segment a-b with a radius (a sphere when a == b).</summary>
	internal struct Shape
	{
		public bool box;
		public Vector3 c, h, a, b;
		public Quaternion rot;
		public float r, bound;

		public static Shape Box(Vector3 c, Quaternion rot, Vector3 h) =>
			new Shape { box = true, c = c, rot = rot, h = h, bound = h.magnitude };
		public static Shape Capsule(Vector3 a, Vector3 b, float r) =>
			new Shape { a = a, b = b, r = r, c = (a + b) * 0.5f, bound = (b - a).magnitude * 0.5f + r };
		public static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

		public void Move(Vector3 d) { c += d; a += d; b += d; }
		public bool Near(Shape o, float margin) => (c - o.c).sqrMagnitude <= (bound + o.bound + margin) * (bound + o.bound + margin);

		static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = ab.sqrMagnitude;
			return l2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
		}

		/// <summary>Signed distance from p to the surface (negative inside) and the outward normal there.</summary>
		public float Sdf(Vector3 p, out Vector3 n)
		{
			if (!box)
			{
				Vector3 v = p - Closest(a, b, p);
				float m = v.magnitude;
				n = m > 1e-6f ? v / m : Vector3.up;
				return m - r;
			}
			Vector3 l = Quaternion.Inverse(rot) * (p - c);
			Vector3 q = Abs(l) - h, o = Vector3.Max(q, Vector3.zero);
			float om = o.magnitude;
			if (om > 1e-5f)
			{
				n = rot * new Vector3(l.x < 0f ? -o.x : o.x, l.y < 0f ? -o.y : o.y, l.z < 0f ? -o.z : o.z) / om;
				return om;
			}
			int k = q.x >= q.y && q.x >= q.z ? 0 : q.y >= q.z ? 1 : 2;
			Vector3 e = Vector3.zero;
			e[k] = l[k] < 0f ? -1f : 1f;
			n = rot * e;
			return q[k];
		}

		/// <summary>Sweeps a sphere of radius rad (0: a ray) from o along the unit d; no hit if it starts inside.</summary>
		public bool Cast(Vector3 o, Vector3 d, float rad, float max, out float t)
		{
			t = float.PositiveInfinity;
			Vector3 oc = c - o;
			float along = Vector3.Dot(oc, d), reach = bound + rad;
			if (along < -reach || along > max + reach || (oc - d * along).sqrMagnitude > reach * reach) return false;
			if (Sdf(o, out _) < rad) return false;
			if (!box) RayCapsule(o, d, a, b, r + rad, ref t);
			else
			{
				Quaternion inv = Quaternion.Inverse(rot);
				Vector3 lo = inv * (o - c), ld = inv * d;
				RayBox(lo, ld, h, ref t);
				if (rad > 0f)
				{
					// the swept sphere hits the box grown by rad: three slabs grown along one axis, and the edges as capsules
					for (int i = 0; i < 3; i++) { Vector3 hi = h; hi[i] += rad; RayBox(lo, ld, hi, ref t); }
					for (int i = 0; i < 3; i++)
						for (int s = 0; s < 4; s++)
						{
							Vector3 p = h;
							if ((s & 1) != 0) p[(i + 1) % 3] = -p[(i + 1) % 3];
							if ((s & 2) != 0) p[(i + 2) % 3] = -p[(i + 2) % 3];
							Vector3 q = p;
							p[i] = -h[i];
							RayCapsule(lo, ld, p, q, rad, ref t);
						}
				}
			}
			return t <= max && t < float.PositiveInfinity;	// no hit leaves t infinite, and max may be Infinity
		}

		static void RayBox(Vector3 o, Vector3 d, Vector3 h, ref float best)
		{
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > h[i]) return; continue; }
				float u = (-h[i] - o[i]) / d[i], v = (h[i] - o[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(u, v));
				t1 = Math.Min(t1, Math.Max(u, v));
			}
			if (t0 <= t1 && t0 >= -1e-5f && t0 < best) best = Math.Max(t0, 0f);
		}

		static void RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, ref float best)
		{
			float tc = Vector3.Dot(c - o, d), D = r * r - (o + d * tc - c).sqrMagnitude;
			if (D < 0f) return;
			float t = tc - (float)Math.Sqrt(D);
			if (t >= -1e-5f && t < best) best = Math.Max(t, 0f);
		}

		static void RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, ref float best)
		{
			RaySphere(o, d, a, r, ref best);
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len < 1e-6f) return;
			RaySphere(o, d, b, r, ref best);
			// the side: solve |op + dp*t| = r in the plane across the axis
			Vector3 u = ab / len, oa = o - a;
			Vector3 dp = d - u * Vector3.Dot(d, u), op = oa - u * Vector3.Dot(oa, u);
			float A = dp.sqrMagnitude;
			if (A < 1e-12f) return;
			float tc = -Vector3.Dot(op, dp) / A, D = (r * r - (op + dp * tc).sqrMagnitude) / A;
			if (D < 0f) return;
			float t = tc - (float)Math.Sqrt(D), s = Vector3.Dot(oa + d * t, u);
			if (t >= -1e-5f && t < best && s >= 0f && s <= len) best = Math.Max(t, 0f);
		}

		/// <summary>How deep m sinks into o (negative: the gap) and the unit direction that moves m out.</summary>
		public static float Depth(Shape m, Shape o, out Vector3 n)
		{
			if (m.box && o.box) return BoxBox(m, o, out n);
			if (m.box) { float dd = Depth(o, m, out n); n = -n; return dd; }
			// the distance from o along m's segment is convex: search its lowest point
			float lo = 0f, hi = 1f;
			if ((m.b - m.a).sqrMagnitude > 1e-12f)
				for (int i = 0; i < 24; i++)
				{
					float x1 = lo + (hi - lo) * 0.382f, x2 = lo + (hi - lo) * 0.618f;
					if (o.Sdf(Vector3.LerpUnclamped(m.a, m.b, x1), out _) < o.Sdf(Vector3.LerpUnclamped(m.a, m.b, x2), out _)) hi = x2;
					else lo = x1;
				}
			return m.r - o.Sdf(Vector3.LerpUnclamped(m.a, m.b, (lo + hi) * 0.5f), out n);
		}

		static float BoxBox(Shape m, Shape o, out Vector3 n)
		{
			Vector3[] am = Axes(m.rot), ao = Axes(o.rot);
			Vector3 d = m.c - o.c;
			float best = float.PositiveInfinity, score = best;
			n = Vector3.up;
			for (int i = 0; i < 15; i++)
			{
				Vector3 ax = i < 3 ? am[i] : i < 6 ? ao[i - 3] : Vector3.Cross(am[(i - 6) / 3], ao[(i - 6) % 3]);
				float len = ax.magnitude;
				if (len < 1e-4f) continue;
				ax /= len;
				float dist = Vector3.Dot(d, ax), over = Extent(m.h, am, ax) + Extent(o.h, ao, ax) - Math.Abs(dist);
				float sc = i < 6 ? over : over + 1e-4f;
				if (sc < score) { score = sc; best = over; n = dist < 0f ? -ax : ax; }
			}
			return best;
		}

		static Vector3[] Axes(Quaternion q) => new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
		static float Extent(Vector3 h, Vector3[] ax, Vector3 l) =>
			h.x * Math.Abs(Vector3.Dot(ax[0], l)) + h.y * Math.Abs(Vector3.Dot(ax[1], l)) + h.z * Math.Abs(Vector3.Dot(ax[2], l));
	}

	public struct RaycastHit
	{
		internal Collider col;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider => col;
		public Rigidbody rigidbody => col != null ? col.attachedRigidbody : null;
		/// <summary>The attached rigidbody's transform if there is one, else the collider's.</summary>
		public Transform transform
		{
			get
			{
				if (col == null) return null;
				Rigidbody rb = rigidbody;
				return rb != null ? rb.transform : col.transform;
			}
		}
	}

	/// <summary>
	/// This stub's Collision keeps only the other collider and its rigidbody, whereas Unity's
	/// Collision also carries contact points, relative velocity and impulse.
	/// </summary>
	public class Collision
	{
		internal Collision(Collider other)
		{
			collider = other;
			rigidbody = other.attachedRigidbody;
		}

		public Collider collider { get; }
		public Rigidbody rigidbody { get; }
		public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		[NonSerialized] Vector3 accel, dv;

		public Rigidbody() { all.Add(this); }

		/// <summary>
		/// In this stub mass only scales Force and Impulse in AddForce and is ignored at contacts,
		/// whereas in Unity masses decide how colliding bodies push each other.
		/// </summary>
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public Vector3 velocity { get; set; }
		/// <summary>
		/// angularVelocity is only stored: this stub never rotates a body during Simulate, whereas
		/// Unity integrates angular velocity on each step for non-kinematic bodies.
		/// </summary>
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }


		/// <summary>Takes effect at the next physics step; Force: dv = F / mass * step.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) accel += force / mass;
			else if (mode == ForceMode.Acceleration) accel += force;
			else if (mode == ForceMode.Impulse) dv += force / mass;
			else dv += force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		internal void Integrate(float step)
		{
			Vector3 v = velocity + accel * step + dv;
			accel = dv = Vector3.zero;
			if (isKinematic) return;
			if (useGravity) v += Physics.gravity * step;
			if (drag > 0f) v *= 1f / (1f + drag * step);
			velocity = v;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static float defaultContactOffset { get; set; } = 0.01f;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Nearest(origin, direction, 0f, maxDistance, layerMask, out _);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Nearest(origin, direction, 0f, maxDistance, layerMask, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Nearest(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Nearest(origin, direction, radius, maxDistance, layerMask, out hitInfo);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray();
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();

		static bool Nearest(Vector3 o, Vector3 dir, float rad, float max, int mask, out RaycastHit hit)
		{
			hit = default;
			foreach (RaycastHit h in Cast(o, dir, rad, max, mask))
				if (hit.collider == null || h.distance < hit.distance) hit = h;
			return hit.collider != null;
		}

		/// <summary>Enabled colliders on active objects in the mask, triggers too; skips those the cast starts in.</summary>
		static List<RaycastHit> Cast(Vector3 o, Vector3 dir, float rad, float max, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = dir.normalized;
			if (d.sqrMagnitude == 0f) return hits;
			foreach (Collider c in Collider.all)
			{
				if (!c.Live || (mask & (1 << c.gameObject.layer)) == 0) continue;
				Shape s = c.World();
				if (s.Cast(o, d, rad, max, out float t)) hits.Add(Hit(c, s, o, d, rad, t));
			}
			return hits;
		}

		internal static RaycastHit Hit(Collider c, Shape s, Vector3 o, Vector3 d, float rad, float t)
		{
			Vector3 p = o + d * t;
			s.Sdf(p, out Vector3 n);
			return new RaycastHit { col = c, point = p - n * rad, normal = n, distance = t };
		}

		struct Body { public Collider col; public Rigidbody rb; public Shape s; }

		static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touches = new HashSet<(Collider, Collider)>();

		/// <summary>One step: gravity and forces, moves non-kinematic bodies out of solid colliders, then trigger and collision messages.</summary>
		public static void Simulate(float step)
		{
			if (step <= 0f) return;
			Collider.all.RemoveAll(c => c == null);
			Rigidbody.all.RemoveAll(r => r == null);
			List<Body> list = new List<Body>();
			foreach (Collider c in Collider.all)
				if (c.Live) list.Add(new Body { col = c, rb = c.attachedRigidbody, s = c.World() });
			Body[] e = list.ToArray();

			foreach (Rigidbody rb in Rigidbody.all.ToArray())
			{
				if (!rb.gameObject.activeInHierarchy) continue;
				rb.Integrate(step);
				if (rb.isKinematic) continue;
				// sub-steps of at most 0.1 units so thin colliders are not skipped
				int n = Mathf.Clamp(Mathf.CeilToInt(rb.velocity.magnitude * step / 0.1f), 1, 16);
				for (int k = 0; k < n; k++)
				{
					Move(rb, e, rb.velocity * (step / n));
					Depenetrate(rb, e);
				}
			}

			HashSet<(Collider, Collider)> trig = new HashSet<(Collider, Collider)>(), touch = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < e.Length; i++)
			{
				Rigidbody rb = e[i].rb;
				if (rb is null) continue;
				for (int j = 0; j < e.Length; j++)
				{
					Rigidbody other = e[j].rb;
					if ((object)other == rb || (other is not null && j < i)) continue;
					bool isTrig = e[i].col.isTrigger || e[j].col.isTrigger;
					if (!isTrig && rb.isKinematic && (other is null || other.isKinematic)) continue;
					if (!e[i].s.Near(e[j].s, defaultContactOffset)) continue;
					float depth = Shape.Depth(e[i].s, e[j].s, out _);
					if (isTrig ? depth <= 0f : depth <= -defaultContactOffset) continue;
					(isTrig ? trig : touch).Add(i < j ? (e[i].col, e[j].col) : (e[j].col, e[i].col));
				}
			}
			Dispatch(trig, ref triggers, "OnTrigger", false);
			Dispatch(touch, ref touches, "OnCollision", true);
		}

		static void Move(Rigidbody rb, Body[] e, Vector3 d)
		{
			rb.transform.position += d;
			for (int i = 0; i < e.Length; i++)
				if ((object)e[i].rb == rb) e[i].s.Move(d);
		}

		/// <summary>Pushes rb's solid colliders out of other solid colliders along the least penetration.</summary>
		static void Depenetrate(Rigidbody rb, Body[] e)
		{
			// Unlike Unity's solver, only rb moves here, by the full depth, even when the other
			// collider belongs to a dynamic body, and contacts apply no friction, no bounce and no
			// mass ratio.
			for (int it = 0; it < 4; it++)
			{
				bool moved = false;
				for (int i = 0; i < e.Length; i++)
				{
					if ((object)e[i].rb != rb || e[i].col.isTrigger) continue;
					for (int j = 0; j < e.Length; j++)
					{
						if ((object)e[j].rb == rb || e[j].col.isTrigger || !e[i].s.Near(e[j].s, 0f)) continue;
						float depth = Shape.Depth(e[i].s, e[j].s, out Vector3 n);
						if (depth <= 1e-5f) continue;
						Move(rb, e, n * depth);
						float vn = Vector3.Dot(rb.velocity, n);
						// Only the velocity component into the surface is removed: velocity
						// (2,-5,0) against a floor normal (0,1,0) gives vn = -5 and becomes
						// (2,0,0), keeping its sideways speed where Unity's default friction would
						// slow it.
						if (vn < 0f) rb.velocity -= n * vn;
						moved = true;
					}
				}
				if (!moved) return;
			}
		}

		static void Dispatch(HashSet<(Collider, Collider)> now, ref HashSet<(Collider, Collider)> before, string msg, bool collision)
		{
			HashSet<(Collider, Collider)> old = before;
			before = now;
			foreach ((Collider, Collider) p in old)
				if (!now.Contains(p)) Send(p, msg + "Exit", collision);
			foreach ((Collider, Collider) p in now)
				Send(p, msg + (old.Contains(p) ? "Stay" : "Enter"), collision);
		}

		/// <summary>Tells both sides; a side's rigidbody object hears about its child colliders too.</summary>
		static void Send((Collider a, Collider b) p, string msg, bool collision)
		{
			if (p.a == null || p.b == null) return;
			Tell(p.a, p.b, msg, collision);
			Tell(p.b, p.a, msg, collision);
		}

		static void Tell(Collider self, Collider other, string msg, bool collision)
		{
			object arg = collision ? new Collision(other) : (object)other;
			GameObject go = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			if (go.activeInHierarchy) go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && (object)rb.gameObject != go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
