// Stand-in for UnityEngine's 2D physics (Unity is not available here): bodies are not simulated beyond velocity.
// Colliders hold their simple shapes, placed in the world by their transform (position, rotation, scale), for the
// Physics2D queries: box, circle, capsule (a box between two circles, along its longer side), polygon and edge.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		protected Collider2D() { Physics2D.colliders.Add(this); }

		public bool isTrigger, usedByEffector, usedByComposite;
		public Vector2 offset;

		/// <summary>The nearest Rigidbody2D on this object or its parents.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>Adds this collider's shapes, in world space.</summary>
		internal virtual void AddShapes(List<Shape2D> shapes) { }

		internal Vector2 World(float x, float y) { return transform.TransformPoint(new Vector3(x + offset.x, y + offset.y, 0f)); }
		internal float WorldScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal void AddBox(List<Shape2D> shapes, float cx, float cy, float w, float h)
		{
			float x = w / 2f, y = h / 2f;
			shapes.Add(new Shape2D(new[] { World(cx - x, cy - y), World(cx + x, cy - y), World(cx + x, cy + y), World(cx - x, cy + y) }, true));
		}
		internal Vector2[] WorldPoints(Vector2[] local)
		{
			var w = new Vector2[local.Length];
			for (int i = 0; i < w.Length; i++) w[i] = World(local[i].x, local[i].y);
			return w;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override void AddShapes(List<Shape2D> shapes) { AddBox(shapes, 0f, 0f, size.x, size.y); }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override void AddShapes(List<Shape2D> shapes) { shapes.Add(new Shape2D(World(0f, 0f), radius * WorldScale)); }
	}

	public sealed class CapsuleCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(0.5f, 1f);
		internal override void AddShapes(List<Shape2D> shapes)
		{
			bool vertical = size.y >= size.x;
			float r = (vertical ? size.x : size.y) / 2f, half = (vertical ? size.y : size.x) / 2f - r;
			AddBox(shapes, 0f, 0f, vertical ? size.x : 2f * half, vertical ? 2f * half : size.y);
			shapes.Add(new Shape2D(vertical ? World(0f, half) : World(half, 0f), r * WorldScale));
			shapes.Add(new Shape2D(vertical ? World(0f, -half) : World(-half, 0f), r * WorldScale));
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Points = new Vector2[0];
		/// <summary>A copy, as in Unity: set the array back to change the shape.</summary>
		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); } }
		internal override void AddShapes(List<Shape2D> shapes) { shapes.Add(new Shape2D(WorldPoints(m_Points), true)); }
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		/// <summary>A copy, as in Unity: set the array back to change the line.</summary>
		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); } }
		internal override void AddShapes(List<Shape2D> shapes) { shapes.Add(new Shape2D(WorldPoints(m_Points), false)); }
	}

	/// <summary>A shape in world space: a circle, or a line through points that is closed (a polygon) or open (an edge).</summary>
	internal sealed class Shape2D
	{
		internal readonly Vector2[] points;
		internal readonly bool closed;
		internal readonly Vector2 center;
		internal readonly float radius = -1f;
		internal bool IsCircle { get { return radius >= 0f; } }

		internal Shape2D(Vector2[] points, bool closed) { this.points = points; this.closed = closed; }
		internal Shape2D(Vector2 center, float radius) { this.center = center; this.radius = radius; points = new Vector2[0]; }

		int SegmentCount { get { return points.Length < 2 ? 0 : closed ? points.Length : points.Length - 1; } }
		Vector2 A(int i) { return points[i]; }
		Vector2 B(int i) { return points[(i + 1) % points.Length]; }

		internal void Extend(ref Vector2 min, ref Vector2 max)
		{
			if (IsCircle) { Extend(ref min, ref max, center, radius); return; }
			foreach (var p in points) Extend(ref min, ref max, p, 0f);
		}
		static void Extend(ref Vector2 min, ref Vector2 max, Vector2 p, float r)
		{
			min = new Vector2(Mathf.Min(min.x, p.x - r), Mathf.Min(min.y, p.y - r));
			max = new Vector2(Mathf.Max(max.x, p.x + r), Mathf.Max(max.y, p.y + r));
		}

		internal Vector2 Middle()
		{
			if (IsCircle || points.Length == 0) return center;
			Vector2 sum = Vector2.zero;
			foreach (var p in points) sum += p;
			return sum / points.Length;
		}

		internal bool Contains(Vector2 p)
		{
			if (IsCircle) return (p - center).sqrMagnitude <= radius * radius;
			if (!closed) return false;
			bool inside = false;
			for (int i = 0; i < points.Length; i++)
			{
				Vector2 a = A(i), b = B(i);
				if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y)) inside = !inside;
			}
			return inside;
		}

		/// <summary>The point of the outline nearest to p.</summary>
		internal Vector2 Closest(Vector2 p)
		{
			if (IsCircle) { Vector2 d = (p - center).normalized; return center + (d == Vector2.zero ? Vector2.up : d) * radius; }
			Vector2 best = points.Length > 0 ? points[0] : Vector2.zero;
			for (int i = 0; i < SegmentCount; i++)
			{
				Vector2 q = ClosestOnSegment(A(i), B(i), p);
				if ((q - p).sqrMagnitude < (best - p).sqrMagnitude) best = q;
			}
			return best;
		}

		static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
		{
			Vector2 e = b - a;
			float len = e.sqrMagnitude;
			return len <= 0f ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / len);
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		/// <summary>Where the line o + d*t crosses segment a-b: t, or -1.</summary>
		static float Cross(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
		{
			Vector2 e = b - a;
			float den = Cross(d, e);
			if (Mathf.Abs(den) < 1e-9f) return -1f;
			float t = Cross(a - o, e) / den, s = Cross(a - o, d) / den;
			return t >= 0f && s >= 0f && s <= 1f ? t : -1f;
		}

		/// <summary>The first point along the ray (dir of length one) within max, with the outline's normal there; a ray
		/// starting inside hits at once, its normal against the ray (Unity's queriesStartInColliders).</summary>
		internal bool Raycast(Vector2 origin, Vector2 dir, float max, out float t, out Vector2 normal)
		{
			t = -1f; normal = Vector2.zero;
			if (Contains(origin)) { t = 0f; normal = -dir; return true; }
			if (IsCircle)
			{
				Vector2 f = origin - center;
				float b = Vector2.Dot(f, dir), disc = b * b - (f.sqrMagnitude - radius * radius);
				if (disc < 0f) return false;
				float hit = -b - Mathf.Sqrt(disc);
				if (hit < 0f || hit > max) return false;
				t = hit; normal = (origin + dir * hit - center).normalized;
				return true;
			}
			for (int i = 0; i < SegmentCount; i++)
			{
				float hit = Cross(origin, dir, A(i), B(i));
				if (hit < 0f || hit > max || (t >= 0f && hit >= t)) continue;
				Vector2 e = B(i) - A(i);
				t = hit; normal = new Vector2(-e.y, e.x).normalized;
				if (Vector2.Dot(normal, dir) > 0f) normal = -normal;
			}
			return t >= 0f;
		}

		internal bool Overlaps(Shape2D o)
		{
			if (IsCircle && o.IsCircle) return (center - o.center).sqrMagnitude <= (radius + o.radius) * (radius + o.radius);
			if (IsCircle) return o.Overlaps(this);
			if (o.IsCircle) return Contains(o.center) || (SegmentCount > 0 && (Closest(o.center) - o.center).sqrMagnitude <= o.radius * o.radius);
			for (int i = 0; i < SegmentCount; i++)
				for (int j = 0; j < o.SegmentCount; j++)
				{
					float t = Cross(A(i), B(i) - A(i), o.A(j), o.B(j));
					if (t >= 0f && t <= 1f) return true;
				}
			return (o.points.Length > 0 && Contains(o.points[0])) || (points.Length > 0 && o.Contains(points[0]));
		}
	}
}
