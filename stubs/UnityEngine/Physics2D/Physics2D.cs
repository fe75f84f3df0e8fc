// Stand-in for UnityEngine's 2D physics (Unity is not available here): bodies are not simulated beyond velocity.
// Simulate (called by the player loop every fixed step) moves each body by its velocity, with no gravity and no
// contacts; the queries test the live colliders' simple shapes. Collision and trigger messages are delivered by the
// host or a test through SendCollision/SendTrigger (stand-in extras).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		/// <summary>Every layer but Ignore Raycast (2).</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool queriesHitTriggers = true;

		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		static Physics2D() { PlayerLoop.ResetHooks += () => { bodies.Clear(); colliders.Clear(); ignored.Clear(); queriesHitTriggers = true; }; }

		/// <summary>One fixed step: every awake body of an active object moves by its velocity (see Rigidbody2D.Step).
		/// New poses are worked out first and written parents first, so a body moved under a moving parent body
		/// ends where its own velocity takes it, as each body keeps its own world pose in Unity. An enabled joint
		/// holds its body to the body it connects: the body also makes that body's move, along the chain of joints
		/// (a ragdoll moves as one until its joints break; the joints' anchors, limits and springs are not solved).</summary>
		public static void Simulate(float step)
		{
			bodies.RemoveAll(b => b == null);
			var moves = new List<(int depth, Rigidbody2D body, Vector3 pos, Quaternion rot)>();
			var shift = new Dictionary<Rigidbody2D, Vector3>();
			foreach (var b in bodies.ToArray())
			{
				if (!b.gameObject.activeInHierarchy || !b.Step(step, out Vector3 pos, out Quaternion rot)) continue;
				int depth = 0;
				for (Transform t = b.transform.parent; t != null; t = t.parent) depth++;
				moves.Add((depth, b, pos, rot));
				shift[b] = pos - b.transform.position;
			}
			var held = new Dictionary<Rigidbody2D, Vector3>();
			foreach (var m in moves.OrderBy(m => m.depth))
			{
				if (m.body == null) continue;
				m.body.transform.position = m.pos + Held(m.body, shift, held, 0);
				m.body.transform.rotation = m.rot;
			}
		}

		/// <summary>The move this step of the body that the body's first enabled joint connects it to.</summary>
		static Vector3 Held(Rigidbody2D body, Dictionary<Rigidbody2D, Vector3> shift, Dictionary<Rigidbody2D, Vector3> held, int depth)
		{
			var joint = body.GetComponents<Joint2D>().FirstOrDefault(j => j.enabled && j.connectedBody != null && j.connectedBody != body);
			if (joint == null || depth > 16) return Vector3.zero;
			var to = joint.connectedBody;
			if (!held.TryGetValue(to, out var move))
				held[to] = move = (shift.TryGetValue(to, out var own) ? own : Vector3.zero) + Held(to, shift, held, depth + 1);
			return move;
		}

		static IEnumerable<Collider2D> Live(int layerMask)
		{
			colliders.RemoveAll(c => c == null);
			foreach (var c in colliders.ToArray())
				if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger))
					yield return c;
		}

		static List<Shape2D> Shapes(Collider2D c)
		{
			var shapes = new List<Shape2D>();
			c.AddShapes(shapes);
			return shapes;
		}

		/// <summary>The nearest collider along the ray (a ray starting inside a collider hits it at its origin).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hit = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			if (dir == Vector2.zero) return hit;
			float best = float.PositiveInfinity;
			foreach (var c in Live(layerMask))
				foreach (var s in Shapes(c))
					if (s.Raycast(origin, dir, distance, out float t, out Vector2 normal) && t < best)
					{
						best = t;
						hit = new RaycastHit2D { point = origin + dir * t, normal = normal, collider = c };
					}
			return hit;
		}

		static IEnumerable<Collider2D> Overlap(Shape2D area, int layerMask)
		{
			return Live(layerMask).Where(c => Shapes(c).Any(s => s.Overlaps(area)));
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Overlap(new Shape2D(point, radius), layerMask).ToArray();
		}

		/// <summary>A collider overlapping the box of that size turned by angle degrees about its centre, or null.</summary>
		public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
		{
			Quaternion q = Quaternion.Euler(0f, 0f, angle);
			float x = size.x / 2f, y = size.y / 2f;
			var corners = new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }
				.Select(p => point + (Vector2)(q * (Vector3)p)).ToArray();
			return Overlap(new Shape2D(corners, true), layerMask).FirstOrDefault();
		}

		static (int, int) Pair(Collider2D a, Collider2D b)
		{
			int i = a.GetInstanceID(), j = b.GetInstanceID();
			return i < j ? (i, j) : (j, i);
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) ignored.Add(Pair(collider1, collider2));
			else ignored.Remove(Pair(collider1, collider2));
		}

		/// <summary>Stand-in extra for the host and the tests: delivers the collision message (OnCollisionEnter2D, Stay or
		/// Exit) to both colliders' objects, and to their bodies' objects where those differ, each with the Collision2D
		/// seen from its side; relativeVelocity is as seen from a. Nothing is sent when either collider is a trigger,
		/// off or inactive, or the pair is ignored. The contact is the point of a's outline nearest to b.</summary>
		public static void SendCollision(Collider2D a, Collider2D b, Vector2 relativeVelocity, string message = "OnCollisionEnter2D")
		{
			if (!Touchable(a, b) || a.isTrigger || b.isTrigger) return;
			Vector2 point = Vector2.zero, normal = Vector2.zero;
			List<Shape2D> sa = Shapes(a), sb = Shapes(b);
			if (sa.Count > 0 && sb.Count > 0)
			{
				Vector2 cb = sb[0].Middle();
				point = sa.Select(s => s.Closest(cb)).OrderBy(p => (p - cb).sqrMagnitude).First();
				normal = (sa.Any(s => s.Contains(cb)) ? cb - point : point - cb).normalized;
				if (normal == Vector2.zero) normal = (sa[0].Middle() - cb).normalized;
			}
			bool exit = message.EndsWith("Exit2D");
			var ca = new Collision2D(b, a, relativeVelocity, exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D(point, normal) });
			var cbSide = new Collision2D(a, b, -relativeVelocity, exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D(point, -normal) });
			Deliver(a, message, ca);
			Deliver(b, message, cbSide);
		}

		/// <summary>Stand-in extra for the host and the tests: delivers the trigger message (OnTriggerEnter2D, Stay or
		/// Exit) to both colliders' objects, and to their bodies' objects where those differ, each with the other
		/// collider; only when either collider is a trigger, both are on and active, and the pair is not ignored.</summary>
		public static void SendTrigger(Collider2D a, Collider2D b, string message = "OnTriggerEnter2D")
		{
			if (!Touchable(a, b) || !(a.isTrigger || b.isTrigger)) return;
			Deliver(a, message, b);
			Deliver(b, message, a);
		}

		static bool Touchable(Collider2D a, Collider2D b)
		{
			return a != null && b != null && a.isActiveAndEnabled && b.isActiveAndEnabled && !ignored.Contains(Pair(a, b));
		}

		static void Deliver(Collider2D to, string message, object arg)
		{
			GameObject go = to.gameObject;
			Rigidbody2D rb = to.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
