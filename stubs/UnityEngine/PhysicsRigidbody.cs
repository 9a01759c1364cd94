// Stand-in for the Unity engine (UnityEngine): Rigidbody, Joint, FixedJoint and the physics enums. Plain, only what
// src/ calls; Physics.Simulate moves the bodies.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
		FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		// Forces wait for the next step, as in Unity: velocity reads do not show them before it.
		Vector3 mForce, mAccel, mImpulse, mDeltaV;
		bool mMoveRot;
		Quaternion mTargetRot;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		// Unity keeps mass above zero; a held bomb set to mass 0 becomes this light.
		internal float InvMass
		{
			get { return 1f / Mathf.Max(mass, 1e-7f); }
		}

		// The middle of the body's colliders (PhysX derives the centre of mass from them).
		public Vector3 worldCenterOfMass
		{
			get
			{
				Vector3 sum = Vector3.zero;
				int n = 0;
				foreach (Collider c in GetComponentsInChildren<Collider>())
				{
					if (c.Live && c.attachedRigidbody == this) { sum += c.bounds.center; n++; }
				}
				return n == 0 ? position : sum / n;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) mForce += force;
			else if (mode == ForceMode.Acceleration) mAccel += force;
			else if (mode == ForceMode.Impulse) mImpulse += force;
			else mDeltaV += force;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(rotation * force, mode);
		}

		// As Unity: a push away from the explosion (moved down by upwardsModifier), falling off linearly to zero at
		// the radius; nothing beyond it; radius 0 means the full force at any distance.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
			float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 c = worldCenterOfMass;
			float dist = Vector3.Distance(c, explosionPosition);
			if (explosionRadius > 0 && dist > explosionRadius) return;
			Vector3 dir = c - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude < 1e-12f ? Vector3.up : dir.normalized;
			float f = explosionRadius > 0 ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
			AddForce(dir * f, mode);
		}

		public void MoveRotation(Quaternion rot)
		{
			mTargetRot = rot;
			mMoveRot = true;
		}

		internal Vector3 Frozen(Vector3 v)
		{
			int c = (int)constraints;
			if ((c & 2) != 0) v.x = 0;
			if ((c & 4) != 0) v.y = 0;
			if ((c & 8) != 0) v.z = 0;
			return v;
		}

		// Pending moves, then forces, gravity and drag into the velocities (a kinematic body only takes its moves).
		internal void Integrate(float dt)
		{
			if (mMoveRot) transform.rotation = mTargetRot;
			mMoveRot = false;
			if (!isKinematic)
			{
				float im = InvMass;
				Vector3 v = velocity + (mForce * im + mAccel + (useGravity ? Physics.gravity : Vector3.zero)) * dt
					+ mImpulse * im + mDeltaV;
				velocity = Frozen(v * Mathf.Clamp01(1f - drag * dt));
			}
			mForce = mAccel = mImpulse = mDeltaV = Vector3.zero;
		}
	}

	public class Joint : Component
	{
		Rigidbody mConnected;
		Vector3 mRelPos;
		Quaternion mRelRot = Quaternion.identity;

		public bool enableCollision { get; set; }

		// The pose of this body relative to the connected one is kept from the moment it is connected.
		public Rigidbody connectedBody
		{
			get { return mConnected; }
			set
			{
				mConnected = value;
				if (value == null) return;
				Quaternion inv = Quaternion.Inverse(value.rotation);
				mRelPos = inv * (transform.position - value.position);
				mRelRot = inv * transform.rotation;
			}
		}

		internal Rigidbody Body
		{
			get { return this != null && mConnected != null ? GetComponent<Rigidbody>() : null; }
		}

		// The lighter body (or the dynamic one against a kinematic one) is carried along by the other.
		internal void Hold()
		{
			Rigidbody a = Body, b = mConnected;
			if (a == null || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return;
			if (!a.isKinematic && (b.isKinematic || a.InvMass >= b.InvMass))
			{
				a.rotation = b.rotation * mRelRot;
				a.position = b.position + b.rotation * mRelPos;
				a.velocity = b.velocity;
			}
			else if (!b.isKinematic)
			{
				b.rotation = a.rotation * Quaternion.Inverse(mRelRot);
				b.position = a.position - b.rotation * mRelPos;
				b.velocity = a.velocity;
			}
		}
	}

	public class FixedJoint : Joint
	{
	}
}
