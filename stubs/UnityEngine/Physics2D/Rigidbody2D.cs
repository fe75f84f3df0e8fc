// Stand-in for UnityEngine's 2D physics (Unity is not available here): bodies are not simulated beyond velocity.
// Rigidbody2D keeps velocity, mass and forces: AddForce changes the velocity of a dynamic body, and each fixed step
// (Physics2D.Simulate) moves a dynamic or kinematic body by its velocity, as Unity's kinematic bodies also move.
// No gravity is applied: with no ground to land on, a body would fall forever; gravityScale is only kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	[System.Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	public sealed class Rigidbody2D : Component
	{
		Vector2 m_Velocity;
		float m_AngularVelocity;
		bool asleep;
		Vector2? movePosition;
		float? moveRotation;

		Rigidbody2D() { Physics2D.bodies.Add(this); }

		public float mass = 1f, gravityScale = 1f, drag, angularDrag = 0.05f;
		public RigidbodyType2D bodyType;
		public RigidbodyConstraints2D constraints;
		public Vector2 centerOfMass;
		public bool useFullKinematicContacts;
		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { if (bodyType == RigidbodyType2D.Static) return; m_Velocity = value; if (value != Vector2.zero) asleep = false; }
		}
		/// <summary>Degrees a second, as in Unity.</summary>
		public float angularVelocity
		{
			get { return m_AngularVelocity; }
			set { if (bodyType == RigidbodyType2D.Static) return; m_AngularVelocity = value; if (value != 0f) asleep = false; }
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
		}

		public void MovePosition(Vector2 position) { movePosition = position; asleep = false; }
		public void MoveRotation(float angle) { moveRotation = angle; asleep = false; }

		public void Sleep() { asleep = true; m_Velocity = Vector2.zero; m_AngularVelocity = 0f; }
		public void WakeUp() { asleep = false; }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f) return;
			m_Velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
			asleep = false;
		}

		/// <summary>Also turns the body by the torque about its centre of mass, through an inertia taken from the
		/// box around its colliders (none: the body does not turn, as a body without shapes in Unity).</summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
			if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f) return;
			Vector2 r = position - (Vector2)transform.TransformPoint(centerOfMass);
			float inertia = Inertia();
			if (inertia > 0f)
				m_AngularVelocity += (r.x * force.y - r.y * force.x) / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		float Inertia()
		{
			var shapes = new List<Shape2D>();
			foreach (var c in GetComponentsInChildren<Collider2D>(true))
				if (c.attachedRigidbody == this) c.AddShapes(shapes);
			if (shapes.Count == 0) return 0f;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
			foreach (var s in shapes) s.Extend(ref min, ref max);
			Vector2 size = max - min;
			return mass * size.sqrMagnitude / 12f;
		}

		/// <summary>The world pose after one step of dt seconds: by velocity (damped by drag on a dynamic body, frozen
		/// axes zeroed), or where MovePosition/MoveRotation asked. False when the body does not move (static, asleep).</summary>
		internal bool Step(float dt, out Vector3 pos, out Quaternion rot)
		{
			Transform t = transform;
			pos = t.position; rot = t.rotation;
			if (bodyType == RigidbodyType2D.Static || (asleep && movePosition == null && moveRotation == null)) return false;
			if (bodyType == RigidbodyType2D.Dynamic)
			{
				m_Velocity *= 1f / (1f + drag * dt);
				m_AngularVelocity *= 1f / (1f + angularDrag * dt);
			}
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) m_Velocity.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) m_Velocity.y = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) m_AngularVelocity = 0f;
			Vector2 target = movePosition ?? (Vector2)pos + m_Velocity * dt;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0) pos.x = target.x;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) == 0) pos.y = target.y;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
				rot = Quaternion.Euler(0f, 0f, moveRotation.HasValue ? moveRotation.Value - rotation : m_AngularVelocity * dt) * rot;
			movePosition = null; moveRotation = null;
			return true;
		}
	}
}
