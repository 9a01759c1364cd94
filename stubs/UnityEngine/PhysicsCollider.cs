// Stand-in for the Unity engine (UnityEngine): Collider, SphereCollider, CapsuleCollider, BoxCollider,
// Collider2D, Collision, RaycastHit, and the plain shape tests they rest on.
namespace UnityEngine
{
	// World-space shape of a collider: a segment swept by a radius (sphere, capsule) or an oriented box.
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b, c;      // segment ends and centre
		public float r;
		public Vector3 x, y, z, h;   // box axes and half extents
		public Vector3 min, max;     // world AABB

		public static Shape Sphere(Vector3 p, float r)
		{
			Vector3 e = new Vector3(r, r, r);
			return new Shape { a = p, b = p, c = p, r = r, min = p - e, max = p + e };
		}

		public Vector3 SegPt(Vector3 p)
		{
			Vector3 ab = b - a;
			float l = Vector3.Dot(ab, ab);
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		public Vector3 BoxPt(Vector3 p)
		{
			Vector3 l = p - c;
			return c + x * Mathf.Clamp(Vector3.Dot(l, x), -h.x, h.x) + y * Mathf.Clamp(Vector3.Dot(l, y), -h.y, h.y)
				+ z * Mathf.Clamp(Vector3.Dot(l, z), -h.z, h.z);
		}

		public bool Near(ref Shape o, float skin)
		{
			return min.x <= o.max.x + skin && o.min.x <= max.x + skin && min.y <= o.max.y + skin
				&& o.min.y <= max.y + skin && min.z <= o.max.z + skin && o.min.z <= max.z + skin;
		}

		// Penetration depth of A into B (negative: their gap); n points from B towards A, p lies on B's surface.
		public static float Contact(ref Shape A, ref Shape B, out Vector3 n, out Vector3 p)
		{
			float d;
			// Two boxes collide here by their world-aligned bounds and separate along the axis of
			// least overlap, so rotated boxes touch sooner and push out along world axes, unlike
			// Unity, whose PhysX tests the oriented boxes themselves.
			if (A.box && B.box)
			{
				// two boxes: their world AABBs, separated along the axis of least overlap
				float ox = Mathf.Min(A.max.x, B.max.x) - Mathf.Max(A.min.x, B.min.x);
				float oy = Mathf.Min(A.max.y, B.max.y) - Mathf.Max(A.min.y, B.min.y);
				float oz = Mathf.Min(A.max.z, B.max.z) - Mathf.Max(A.min.z, B.min.z);
				Vector3 dc = A.c - B.c;
				if (oy <= ox && oy <= oz) { n = new Vector3(0, Mathf.Sign(dc.y), 0); d = oy; }
				else if (ox <= oz) { n = new Vector3(Mathf.Sign(dc.x), 0, 0); d = ox; }
				else { n = new Vector3(0, 0, Mathf.Sign(dc.z)); d = oz; }
				p = B.BoxPt(A.c);
				return d;
			}
			if (A.box)
			{
				d = Contact(ref B, ref A, out n, out p);
				p -= n * d;
				n = -n;
				return d;
			}
			Vector3 pa = A.SegPt(B.c), q = B.c;
			for (int i = 0; i < 4; i++)
			{
				q = B.box ? B.BoxPt(pa) : B.SegPt(pa);
				pa = A.SegPt(q);
			}
			q = B.box ? B.BoxPt(pa) : B.SegPt(pa);
			Vector3 v = pa - q;
			float dist = v.magnitude;
			if (!B.box)
			{
				n = dist > 1e-6f ? v / dist : (A.c - B.c).sqrMagnitude > 1e-12f ? (A.c - B.c).normalized : Vector3.up;
				p = q + n * B.r;
				return A.r + B.r - dist;
			}
			if (dist > 1e-6f)
			{
				n = v / dist;
				p = q;
				return A.r - dist;
			}
			// the centre is inside the box: out through the nearest face
			Vector3 l = pa - B.c;
			float lx = Vector3.Dot(l, B.x), ly = Vector3.Dot(l, B.y), lz = Vector3.Dot(l, B.z);
			float px = B.h.x - Mathf.Abs(lx), py = B.h.y - Mathf.Abs(ly), pz = B.h.z - Mathf.Abs(lz);
			if (py <= px && py <= pz) { n = B.y * Mathf.Sign(ly); d = py; }
			else if (px <= pz) { n = B.x * Mathf.Sign(lx); d = px; }
			else { n = B.z * Mathf.Sign(lz); d = pz; }
			p = pa + n * d;
			return d + A.r;
		}

		// Ray (unit dir) entering the shape from outside; a ray starting inside does not hit it, as in Unity.
		public bool Ray(Vector3 o, Vector3 dir, out float t, out Vector3 n)
		{
			t = float.PositiveInfinity;
			n = Vector3.zero;
			if (box)
			{
				float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
				bool inside = true;
				if (!Slab(o, dir, x, h.x, ref t0, ref t1, ref n, ref inside) || !Slab(o, dir, y, h.y, ref t0, ref t1, ref n, ref inside)
					|| !Slab(o, dir, z, h.z, ref t0, ref t1, ref n, ref inside) || inside || t0 > t1 || t0 < 0) return false;
				t = t0;
				return true;
			}
			if ((o - SegPt(o)).sqrMagnitude < r * r) return false;
			RaySphere(o, dir, a, ref t, ref n);
			RaySphere(o, dir, b, ref t, ref n);
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 u = ab / len, oc = o - a;
				Vector3 dp = dir - u * Vector3.Dot(dir, u), op = oc - u * Vector3.Dot(oc, u);
				float A = Vector3.Dot(dp, dp), B = Vector3.Dot(dp, op), disc = B * B - A * (Vector3.Dot(op, op) - r * r);
				if (A > 1e-9f && disc >= 0)
				{
					float tc = (-B - Mathf.Sqrt(disc)) / A;
					Vector3 hp = oc + dir * tc;
					float s = Vector3.Dot(hp, u);
					if (tc >= 0 && tc < t && s >= 0 && s <= len) { t = tc; n = (hp - u * s) / r; }
				}
			}
			return t < float.PositiveInfinity;
		}

		bool Slab(Vector3 o, Vector3 dir, Vector3 ax, float he, ref float t0, ref float t1, ref Vector3 n, ref bool inside)
		{
			float po = Vector3.Dot(o - c, ax), pd = Vector3.Dot(dir, ax);
			if (Mathf.Abs(po) > he) inside = false;
			if (Mathf.Abs(pd) < 1e-9f) return Mathf.Abs(po) <= he;
			float ta = (-he - po) / pd, tb = (he - po) / pd;
			if (ta > tb) { float s = ta; ta = tb; tb = s; }
			if (ta > t0) { t0 = ta; n = ax * -Mathf.Sign(pd); }
			if (tb < t1) t1 = tb;
			return true;
		}

		void RaySphere(Vector3 o, Vector3 dir, Vector3 s, ref float t, ref Vector3 n)
		{
			Vector3 oc = o - s;
			float bb = Vector3.Dot(oc, dir), disc = bb * bb - (Vector3.Dot(oc, oc) - r * r);
			if (disc < 0) return;
			float ts = -bb - Mathf.Sqrt(disc);
			if (ts >= 0 && ts < t) { t = ts; n = (oc + dir * ts) / r; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal Shape mS;
		internal Rigidbody mBody;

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

		public Bounds bounds
		{
			get { Refresh(); return new Bounds((mS.min + mS.max) * 0.5f, mS.max - mS.min); }
		}

		internal bool Live
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		internal void Refresh()
		{
			Build(transform, Abs(transform.lossyScale));
		}

		internal virtual void Build(Transform t, Vector3 s)
		{
			mS = Shape.Sphere(t.position, 0);
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		internal void Segment(Vector3 p, Vector3 axis, float half, float r)
		{
			Vector3 e = Abs(axis) * half + new Vector3(r, r, r);
			mS = new Shape { a = p - axis * half, b = p + axis * half, c = p, r = r, min = p - e, max = p + e };
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void Build(Transform t, Vector3 s)
		{
			mS = Shape.Sphere(t.TransformPoint(center), radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;  // 0 x, 1 y, 2 z

		internal override void Build(Transform t, Vector3 s)
		{
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float sa = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
			float sr = direction == 0 ? Mathf.Max(s.y, s.z) : direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z);
			float r = radius * sr;
			Segment(t.TransformPoint(center), t.rotation * axis, Mathf.Max(height * sa * 0.5f - r, 0), r);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		internal override void Build(Transform t, Vector3 s)
		{
			Quaternion q = t.rotation;
			Vector3 c = t.TransformPoint(center), h = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
			Vector3 x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward;
			Vector3 e = Abs(x) * h.x + Abs(y) * h.y + Abs(z) * h.z;
			mS = new Shape { box = true, a = c, b = c, c = c, x = x, y = y, z = z, h = h, min = c - e, max = c + e };
		}
	}

	/// <summary>
	/// An empty class in this stub, unlike Unity's Collider2D, which has its own 2D shape, trigger
	/// and physics members.
	/// </summary>
	public class Collider2D : Behaviour
	{
	}

	// What one side of a contact is told about the other side.
	public class Collision
	{
		/// <summary>
		/// This stub reports only the other collider and what follows from it, unlike Unity's
		/// Collision, which also carries contact points, relative velocity and impulse.
		/// </summary>
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.mBody; } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}
}
