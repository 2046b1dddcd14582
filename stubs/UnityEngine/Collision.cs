// Stand-in for the Unity engine: the small physics types, Collision, ContactPoint, RaycastHit,
// ForceMode and LayerMask, as the engine documents them.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public partial struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }
	}

	// One hit of a ray against a collider.
	public partial struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
	}

	// A point of contact; the normal points from the other collider towards this one.
	public partial struct ContactPoint
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		Collider m_ThisCollider;
		Collider m_OtherCollider;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			m_Point = point;
			m_Normal = normal;
			m_ThisCollider = thisCollider;
			m_OtherCollider = otherCollider;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}

	// What OnCollisionEnter/Stay/Exit receive: the other side of the contact, seen from the receiver.
	public partial class Collision
	{
		readonly Collider other;
		readonly Rigidbody otherBody;
		readonly Vector3 relative;
		readonly ContactPoint[] points;

		internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			this.other = other;
			this.otherBody = otherBody;
			relative = relativeVelocity;
			points = contacts;
		}

		public Vector3 relativeVelocity { get { return relative; } }
		public Rigidbody rigidbody { get { return otherBody; } }
		public Collider collider { get { return other; } }
		public Transform transform { get { return otherBody != null ? otherBody.transform : other.transform; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public ContactPoint[] contacts { get { return points; } }
	}
}
