// Stand-in for UnityEngine's 2D physics (Unity is not available here): bodies are not simulated beyond velocity.
// Collision2D is made by Physics2D.SendCollision (or a test) for the collision messages; RaycastHit2D is what
// Physics2D.Raycast returns.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point, normal;
		public ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
	}

	/// <summary>A collision seen from otherCollider's side: collider is the incoming one; the contact normal points
	/// from the incoming collider towards this one.</summary>
	public class Collision2D
	{
		/// <summary>Stand-in extra: the host and the tests make collisions with it.</summary>
		public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
		{
			this.collider = collider; this.otherCollider = otherCollider; this.relativeVelocity = relativeVelocity; this.contacts = contacts;
		}

		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
		public Rigidbody2D otherRigidbody { get { return otherCollider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Vector2 relativeVelocity { get; }
		public ContactPoint2D[] contacts { get; }
		public ContactPoint2D GetContact(int index) { return contacts[index]; }
	}

	public struct RaycastHit2D
	{
		public Vector2 point, normal;
		public Collider2D collider;
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}
}
