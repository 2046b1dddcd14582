// Stand-in for the Unity engine: Rigidbody. Forces added with a ForceMode wait for the next fixed
// step; each fixed step (Physics.Simulate) adds gravity and those forces to the velocity, applies
// drag, moves the transform by the velocity and turns it by the angular velocity (clamped by
// maxAngularVelocity), unless the body is kinematic or asleep.
using System;

namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		Vector3 velocityValue;
		Vector3 angularVelocityValue;
		float massValue = 1f;
		bool sleeping;
		// Waiting for the next fixed step: continuous (per second) and instant changes.
		Vector3 force, acceleration, impulse, velocityChange;
		Vector3 torque, angularAcceleration, angularImpulse, angularVelocityChange;

		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; sleeping = false; } }
		public float mass { get { return massValue; } set { massValue = Math.Max(value, 1e-7f); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void Sleep()
		{
			sleeping = true;
			velocityValue = Vector3.zero;
			angularVelocityValue = Vector3.zero;
		}
		public void WakeUp() { sleeping = false; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: this.force += force; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: impulse += force; break;
				case ForceMode.VelocityChange: velocityChange += force; break;
			}
			sleeping = false;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: this.torque += torque; break;
				case ForceMode.Acceleration: angularAcceleration += torque; break;
				case ForceMode.Impulse: angularImpulse += torque; break;
				case ForceMode.VelocityChange: angularVelocityChange += torque; break;
			}
			sleeping = false;
		}

		// The force at a point away from the centre of mass (the transform's position) also turns the body.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		// The push falls off linearly from the explosion to its radius (measured to the nearest point
		// of the body's colliders), none beyond it; radius 0 gives the full force at any distance. The
		// explosion is taken as upwardsModifier lower, which lifts what it pushes.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 center = transform.position;
			Bounds b;
			Vector3 nearest = ColliderBounds(out b) ? b.ClosestPoint(explosionPosition) : center;
			float distance = (nearest - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = center - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}

		// The world box of the colliders that belong to this body.
		bool ColliderBounds(out Bounds bounds)
		{
			bounds = new Bounds();
			bool any = false;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.enabled || c.attachedRigidbody != this) continue;
				if (any) bounds.Encapsulate(c.bounds); else bounds = c.bounds;
				any = true;
			}
			return any;
		}

		internal bool IsDynamic { get { return !isKinematic && !destroyed; } }
		internal void Wake() { sleeping = false; }

		// One fixed step of this body.
		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping)
			{
				ClearPending();
				return;
			}
			Vector3 dv = (force / massValue + acceleration) * dt + impulse / massValue + velocityChange;
			if (useGravity) dv += Physics.gravity * dt;
			velocityValue += dv;
			velocityValue *= 1f / (1f + drag * dt);
			transform.position += velocityValue * dt;

			if (freezeRotation)
			{
				angularVelocityValue = Vector3.zero;
			}
			else
			{
				Vector3 angular = torque * dt + angularImpulse;
				if (angular != Vector3.zero) angular = ByInertia(angular);
				angularVelocityValue += angular + angularAcceleration * dt + angularVelocityChange;
				angularVelocityValue *= 1f / (1f + angularDrag * dt);
				float speed = angularVelocityValue.magnitude;
				if (speed > maxAngularVelocity && speed > 0f)
				{
					angularVelocityValue *= maxAngularVelocity / speed;
					speed = maxAngularVelocity;
				}
				if (speed > 0f)
				{
					transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocityValue / speed) * transform.rotation;
				}
			}
			ClearPending();
		}

		// Divides by the inertia of a solid box the size of the body's colliders (a unit box without any).
		Vector3 ByInertia(Vector3 t)
		{
			Bounds b;
			Vector3 s = ColliderBounds(out b) ? b.size : Vector3.one;
			if (s == Vector3.zero) s = Vector3.one;
			float k = massValue / 12f;
			Vector3 inertia = new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
			for (int i = 0; i < 3; i++) t[i] = inertia[i] > 1e-7f ? t[i] / inertia[i] : 0f;
			return t;
		}

		void ClearPending()
		{
			force = acceleration = impulse = velocityChange = Vector3.zero;
			torque = angularAcceleration = angularImpulse = angularVelocityChange = Vector3.zero;
		}

		// Removes the part of the velocity that goes into a surface with this normal.
		internal void StopInto(Vector3 normal)
		{
			float into = Vector3.Dot(velocityValue, normal);
			if (into < 0f) velocityValue -= normal * into;
		}
	}
}
