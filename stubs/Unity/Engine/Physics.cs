// Stand-in for Unity's 2D physics, plain: bodies move by velocity with drag; circles and boxes
// (turned about z, scaled by the transform) collide; a new contact pushes out, reflects and calls
// OnCollisionEnter2D on both objects; raycasts along a segment or at a point. Triggers take part
// in raycasts only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// No gravity is applied to these bodies, unlike Unity, where a new Rigidbody2D falls under a
	/// gravity scale of 1.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		// The mass is 1: a force adds force x fixed step to the velocity.
		public void AddForce(Vector2 force) { velocity = velocity + force * Engine.FixedStep; }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal Vector2 Center { get { return transform.position; } }
		internal Vector2 Scaled(Vector2 v) { Vector3 s = transform.lossyScale; return new Vector2(v.x * Math.Abs(s.x), v.y * Math.Abs(s.y)); }
		internal float Angle { get { return transform.rotation.eulerAngles.z * Mathf.PI / 180f; } }
		internal Vector2 ToLocal(Vector2 p) { return Rot(p - Center, -Angle); }
		internal Vector2 ToWorldDir(Vector2 d) { return Rot(d, Angle); }
		internal static Vector2 Rot(Vector2 v, float a) { float c = (float)Math.Cos(a), s = (float)Math.Sin(a); return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c); }
		internal abstract bool Contains(Vector2 p);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Vector2 Half { get { return Scaled(size) / 2f; } }
		internal override bool Contains(Vector2 p) { Vector2 l = ToLocal(p), h = Half; return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y; }
		internal Vector2[] Corners()
		{
			Vector2 h = Half;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
				.Select(c => Center + ToWorldDir(c)).ToArray();
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float R { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override bool Contains(Vector2 p) { return Vector2.Distance(p, Center) <= R; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	/// <summary>
	/// Only collider and contacts are filled here; Unity's class also gives gameObject, rigidbody
	/// and relativeVelocity.
	/// </summary>
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public static class Physics2D
	{
		static readonly HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		public static void IgnoreCollision(Collider2D a, Collider2D b)
		{
			ignored.Add(Tuple.Create(a, b)); ignored.Add(Tuple.Create(b, a));
		}

		static List<Collider2D> Colliders(bool triggers)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Engine.SceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
					{
						Collider2D col = c as Collider2D;
						if (col != null && col.enabled && !col.destroyed && (triggers || !col.isTrigger)) list.Add(col);
					}
			return list;
		}

		internal static void Simulate(float dt)
		{
			// Triggers are left out of collisions, so they never get OnTriggerEnter2D here, unlike
			// Unity.
			List<Collider2D> all = Colliders(false);
			foreach (GameObject go in Engine.SceneObjects.ToArray())
			{
				Rigidbody2D rb = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
				if (rb == null) continue;
				rb.velocity = rb.velocity * (1f / (1f + dt * rb.drag));
				go.transform.position = go.transform.position + (Vector3)(rb.velocity * dt);
				if (rb.angularVelocity != 0) go.transform.Rotate(0, 0, rb.angularVelocity * dt);
			}
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			List<Action> calls = new List<Action>();
			foreach (Collider2D a in all)
			{
				Rigidbody2D rb = a.GetComponent<Rigidbody2D>();
				if (rb == null) continue;
				foreach (Collider2D b in all)
				{
					if (b.gameObject == a.gameObject || ignored.Contains(Tuple.Create(a, b))) continue;
					if (b.GetComponent<Rigidbody2D>() != null && now.Contains(Tuple.Create(b, a))) continue;
					Vector2 normal, point; float depth;
					if (!Overlap(a, b, out normal, out point, out depth)) continue;
					now.Add(Tuple.Create(a, b));
					a.transform.position = a.transform.position + (Vector3)(normal * depth);
					// The approaching velocity is fully reflected, a perfect bounce, whereas
					// Unity's default material has no bounciness.
					if (Vector2.Dot(rb.velocity, normal) < 0) rb.velocity = Vector3.Reflect(rb.velocity, normal);
					// Only the first frame of a contact is reported; unlike Unity, no
					// OnCollisionStay2D or OnCollisionExit2D is ever sent.
					if (touching.Contains(Tuple.Create(a, b))) continue;
					Collision2D toA = new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
					Collision2D toB = new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } };
					calls.Add(() => { if (a.gameObject) a.gameObject.SendMessage("OnCollisionEnter2D", toA); });
					calls.Add(() => { if (b.gameObject) b.gameObject.SendMessage("OnCollisionEnter2D", toB); });
				}
			}
			touching = now;
			foreach (Action call in calls) call();
		}

		/// <summary>Whether a overlaps b; normal points from b toward a, depth pushes a out.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out Vector2 point, out float depth)
		{
			normal = point = Vector2.zero; depth = 0;
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null)
			{
				Vector2 d = ca.Center - cb.Center; float m = d.magnitude;
				if (m >= ca.R + cb.R) return false;
				normal = m > 1e-5f ? d / m : new Vector2(0, 1);
				depth = ca.R + cb.R - m; point = cb.Center + normal * cb.R;
				return true;
			}
			if (ca != null || cb != null)
			{
				CircleCollider2D c = ca ?? cb; BoxCollider2D box = (BoxCollider2D)(ca != null ? b : a);
				if (!CircleBox(c, box, out normal, out point, out depth)) return false;
				if (cb != null) normal = -normal;
				return true;
			}
			return BoxBox((BoxCollider2D)a, (BoxCollider2D)b, out normal, out point, out depth);
		}

		static bool CircleBox(CircleCollider2D c, BoxCollider2D box, out Vector2 normal, out Vector2 point, out float depth)
		{
			Vector2 l = box.ToLocal(c.Center), h = box.Half;
			Vector2 q = new Vector2(Math.Max(-h.x, Math.Min(h.x, l.x)), Math.Max(-h.y, Math.Min(h.y, l.y)));
			Vector2 d = l - q; float m = d.magnitude;
			normal = point = Vector2.zero; depth = 0;
			if (m >= c.R) return false;
			Vector2 n;
			if (m > 1e-5f) { n = d / m; depth = c.R - m; }
			else
			{
				float dx = h.x - Math.Abs(l.x), dy = h.y - Math.Abs(l.y);
				n = dx < dy ? new Vector2(Math.Sign(l.x) == 0 ? 1 : Math.Sign(l.x), 0) : new Vector2(0, Math.Sign(l.y) == 0 ? 1 : Math.Sign(l.y));
				q = dx < dy ? new Vector2(h.x * n.x, l.y) : new Vector2(l.x, h.y * n.y);
				depth = c.R + Math.Min(dx, dy);
			}
			normal = box.ToWorldDir(n);
			point = box.Center + box.ToWorldDir(q);
			return true;
		}

		static bool BoxBox(BoxCollider2D a, BoxCollider2D b, out Vector2 normal, out Vector2 point, out float depth)
		{
			Vector2[] pa = a.Corners(), pb = b.Corners();
			normal = point = Vector2.zero; depth = float.MaxValue;
			foreach (Vector2 axis in new[] { a.ToWorldDir(new Vector2(1, 0)), a.ToWorldDir(new Vector2(0, 1)), b.ToWorldDir(new Vector2(1, 0)), b.ToWorldDir(new Vector2(0, 1)) })
			{
				float amin = pa.Min(p => Vector2.Dot(p, axis)), amax = pa.Max(p => Vector2.Dot(p, axis));
				float bmin = pb.Min(p => Vector2.Dot(p, axis)), bmax = pb.Max(p => Vector2.Dot(p, axis));
				float o = Math.Min(amax, bmax) - Math.Max(amin, bmin);
				if (o <= 0) return false;
				if (o < depth) { depth = o; normal = Vector2.Dot(a.Center - b.Center, axis) >= 0 ? axis : -axis; }
			}
			Vector2[] inside = pa.Where(b.Contains).Concat(pb.Where(a.Contains)).ToArray();
			point = inside.Length > 0 ? new Vector2(inside.Average(p => p.x), inside.Average(p => p.y)) : (a.Center + b.Center) / 2f;
			return true;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }

		/// <summary>The nearest collider along the segment; with a zero direction, one containing the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Colliders(true))
			{
				if (c.Contains(origin))
				{
					if (bestT > 0) { bestT = 0; best = new RaycastHit2D { collider = c, point = origin, normal = -dir }; }
					continue;
				}
				if (dir == Vector2.zero) continue;
				float t; Vector2 n;
				if (!RayHit(c, origin, dir, out t, out n) || t > distance || t >= bestT) continue;
				bestT = t;
				best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = n };
			}
			return best;
		}

		static bool RayHit(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 n)
		{
			t = 0; n = Vector2.zero;
			CircleCollider2D cc = c as CircleCollider2D;
			if (cc != null)
			{
				Vector2 m = o - cc.Center; float b = Vector2.Dot(m, d), k = Vector2.Dot(m, m) - cc.R * cc.R;
				float disc = b * b - k;
				if (disc < 0) return false;
				t = -b - (float)Math.Sqrt(disc);
				if (t < 0) return false;
				n = (o + d * t - cc.Center).normalized;
				return true;
			}
			BoxCollider2D box = (BoxCollider2D)c;
			Vector2 lo = box.ToLocal(o), ld = Collider2D.Rot(d, -box.Angle), h = box.Half;
			float tmin = float.MinValue, tmax = float.MaxValue; Vector2 ln = Vector2.zero;
			for (int axis = 0; axis < 2; axis++)
			{
				float p = axis == 0 ? lo.x : lo.y, v = axis == 0 ? ld.x : ld.y, e = axis == 0 ? h.x : h.y;
				if (Math.Abs(v) < 1e-7f) { if (Math.Abs(p) > e) return false; continue; }
				float t1 = (-e - p) / v, t2 = (e - p) / v;
				float sign = -1;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1; }
				if (t1 > tmin) { tmin = t1; ln = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmin < 0) return false;
			t = tmin; n = box.ToWorldDir(ln);
			return true;
		}
	}
}
