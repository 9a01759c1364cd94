// Stand-in for the Unity engine (UnityEngine): Physics, the plain fixed step (gravity, drag, bodies resting on and
// pushing out of colliders, FixedJoint, trigger and collision messages) and the queries (OverlapSphere, CheckSphere,
// Raycast). Not a real solver: only what a round on a flat arena needs.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers = true;

		const float Skin = 0.01f;     // a gap this small still counts as contact (Unity's default contact offset)
		const float Friction = 0.6f;  // Unity's default material

		// Touching pairs of the last step, for Enter / Stay / Exit.
		static HashSet<Pair> sPairs = new HashSet<Pair>();

		sealed class Pair
		{
			public Collider A, B;
			public bool trigger;

			public override bool Equals(object o)
			{
				Pair q = o as Pair;
				return q != null && (ReferenceEquals(A, q.A) && ReferenceEquals(B, q.B)
					|| ReferenceEquals(A, q.B) && ReferenceEquals(B, q.A));
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}

		// Enabled colliders of active objects on the mask's layers, their world shapes brought up to date.
		static List<Collider> Live(int layerMask, QueryTriggerInteraction q)
		{
			bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.Live && (triggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0)
				{
					c.Refresh();
					l.Add(c);
				}
			}
			return l;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Shape s = Shape.Sphere(position, radius);
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Live(layerMask, queryTriggerInteraction))
			{
				if (s.Near(ref c.mS, 0) && Shape.Contact(ref s, ref c.mS, out Vector3 n, out Vector3 p) > 0) l.Add(c);
			}
			return l.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
		}

		// The nearest collider the ray enters within maxDistance; colliders holding the origin are not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f) return false;
			Vector3 d = direction.normalized;
			bool any = false;
			foreach (Collider c in Live(layerMask, queryTriggerInteraction))
			{
				if (c.mS.Ray(origin, d, out float t, out Vector3 n) && t <= maxDistance)
				{
					maxDistance = t;
					any = true;
					hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
				}
			}
			return any;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(origin, direction, out RaycastHit h, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out RaycastHit h, maxDistance, layerMask, queryTriggerInteraction);
		}

		// One fixed step: velocities, moves resting on static and kinematic colliders, bodies pushing each other,
		// joints, then the messages of the pairs touching now.
		public static void Simulate(float step)
		{
			if (step <= 0) return;
			List<Collider> cols = new List<Collider>();
			foreach (Collider c in Live(AllLayers, QueryTriggerInteraction.Collide))
			{
				c.mBody = c.attachedRigidbody;
				if (c.mBody == null || c.mBody.detectCollisions) cols.Add(c);
			}
			List<Joint> joints = new List<Joint>();
			foreach (Joint j in Object.FindObjectsOfType<Joint>())
			{
				if (j.Body != null) joints.Add(j);
			}
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (!rb.gameObject.activeInHierarchy) continue;
				rb.Integrate(step);
				if (!rb.isKinematic) bodies.Add(rb);
			}
			List<Collider> solid = new List<Collider>();
			foreach (Collider c in cols)
			{
				c.Refresh();
				if (!c.isTrigger && ((object)c.mBody == null || c.mBody.isKinematic)) solid.Add(c);
			}
			foreach (Rigidbody rb in bodies) Move(rb, cols, solid, joints, step);
			cols.Sort(ByMinX);
			for (int i = 0; i < cols.Count; i++)
			{
				Collider A = cols[i];
				Rigidbody ra = A.mBody;
				if ((object)ra == null || ra.isKinematic || A.isTrigger) continue;
				for (int k = i + 1; k < cols.Count && cols[k].mS.min.x <= A.mS.max.x; k++)
				{
					Collider B = cols[k];
					Rigidbody rb = B.mBody;
					if ((object)rb == null || rb == (object)ra || rb.isKinematic || B.isTrigger || !A.mS.Near(ref B.mS, 0)
						|| Joined(joints, ra, rb) != 0) continue;
					float d = Shape.Contact(ref A.mS, ref B.mS, out Vector3 n, out Vector3 p);
					if (d <= 0) continue;
					// apart by their inverse masses, and no more closing speed along the normal
					float ia = ra.InvMass, ib = rb.InvMass, w = ia / (ia + ib);
					ra.position += ra.Frozen(n * (d * w));
					rb.position -= rb.Frozen(n * (d * (1 - w)));
					A.Refresh();
					B.Refresh();
					float vn = Vector3.Dot(ra.velocity - rb.velocity, n);
					if (vn < 0)
					{
						float jm = -vn / (ia + ib);
						ra.velocity += n * (jm * ia);
						rb.velocity -= n * (jm * ib);
					}
				}
			}
			foreach (Joint j in joints) j.Hold();
			foreach (Collider c in cols) c.Refresh();
			cols.Sort(ByMinX);
			Report(cols, joints);
		}

		static int ByMinX(Collider a, Collider b)
		{
			return a.mS.min.x.CompareTo(b.mS.min.x);
		}

		// 0: not joined; 1: joined, still colliding (enableCollision); 2: joined, not colliding.
		static int Joined(List<Joint> joints, Rigidbody a, Rigidbody b)
		{
			if ((object)a == null || (object)b == null) return 0;
			foreach (Joint j in joints)
			{
				Rigidbody x = j.Body, y = j.connectedBody;
				if (x == a && y == b || x == b && y == a) return j.enableCollision ? 1 : 2;
			}
			return 0;
		}

		// Moves a dynamic body by its velocity in steps no longer than its smallest collider (so it cannot pass
		// through the ground), pushing it out of static and kinematic colliders along the shortest way.
		static void Move(Rigidbody rb, List<Collider> cols, List<Collider> solid, List<Joint> joints, float dt)
		{
			List<Collider> mine = new List<Collider>();
			float size = float.PositiveInfinity;
			foreach (Collider c in cols)
			{
				if (c.mBody != (object)rb || c.isTrigger) continue;
				mine.Add(c);
				size = Mathf.Min(size, c.mS.box ? Mathf.Min(c.mS.h.x, Mathf.Min(c.mS.h.y, c.mS.h.z)) : c.mS.r);
			}
			float dist = rb.velocity.magnitude * dt;
			int steps = mine.Count == 0 ? 1 : Mathf.Clamp(Mathf.CeilToInt(dist / Mathf.Max(size, 0.02f)), 1, 20);
			for (int s = 0; s < steps; s++)
			{
				if (rb.velocity.sqrMagnitude > 0) rb.position += rb.velocity * (dt / steps);
				foreach (Collider m in mine) m.Refresh();
				foreach (Collider m in mine)
				{
					foreach (Collider o in solid)
					{
						if (o.mBody == (object)rb || !m.mS.Near(ref o.mS, 0) || Joined(joints, rb, o.mBody) != 0) continue;
						float d = Shape.Contact(ref m.mS, ref o.mS, out Vector3 n, out Vector3 p);
						if (d <= 0) continue;
						rb.position += rb.Frozen(n * d);
						foreach (Collider c in mine) c.Refresh();
						Stop(rb, n);
					}
				}
			}
		}

		// Drops the velocity into a contact, and slows the sliding along it by Coulomb friction.
		static void Stop(Rigidbody rb, Vector3 n)
		{
			Vector3 v = rb.velocity;
			float vn = Vector3.Dot(v, n);
			if (vn >= 0) return;
			v -= n * vn;
			Vector3 vt = v - n * Vector3.Dot(v, n);
			float t = vt.magnitude, f = -vn * Friction;
			rb.velocity = v - (t <= f ? vt : vt * (f / t));
		}

		// Triggers: one side a trigger, one side with a Rigidbody. Collisions: two solid colliders, one on a
		// dynamic body. A collider disabled, deactivated or destroyed while touching leaves without Exit, as in Unity.
		static void Report(List<Collider> cols, List<Joint> joints)
		{
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < cols.Count; i++)
			{
				Collider A = cols[i];
				Rigidbody ra = A.mBody;
				for (int k = i + 1; k < cols.Count && cols[k].mS.min.x <= A.mS.max.x + Skin; k++)
				{
					Collider B = cols[k];
					Rigidbody rb = B.mBody;
					if (ra == (object)rb) continue;
					bool trig = A.isTrigger || B.isTrigger;
					if (!trig && ((object)ra == null || ra.isKinematic) && ((object)rb == null || rb.isKinematic)) continue;
					if (!A.mS.Near(ref B.mS, trig ? 0 : Skin) || Joined(joints, ra, rb) == 2) continue;
					float d = Shape.Contact(ref A.mS, ref B.mS, out Vector3 n, out Vector3 p);
					if (d > (trig ? 0 : -Skin)) now.Add(new Pair { A = A, B = B, trigger = trig });
				}
			}
			HashSet<Pair> old = sPairs;
			sPairs = now;
			foreach (Pair pr in now) Send(pr, old.Contains(pr) ? "Stay" : "Enter");
			foreach (Pair pr in old)
			{
				if (!now.Contains(pr) && pr.A.Live && pr.B.Live) Send(pr, "Exit");
			}
		}

		static void Send(Pair pr, string ev)
		{
			if (pr.trigger)
			{
				Tell(pr.A, "OnTrigger" + ev, pr.B);
				Tell(pr.B, "OnTrigger" + ev, pr.A);
			}
			else
			{
				Tell(pr.A, "OnCollision" + ev, Hit(pr.B));
				Tell(pr.B, "OnCollision" + ev, Hit(pr.A));
			}
		}

		static Collision Hit(Collider other)
		{
			return new Collision { collider = other };
		}

		// To the collider's object, and to its Rigidbody's object when that is another one.
		static void Tell(Collider c, string message, object arg)
		{
			if (!c.Live) return;
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = c.mBody;
			if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
