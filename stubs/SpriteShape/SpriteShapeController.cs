// Stands in for 2D SpriteShape (UnityEngine.U2D): a spline that keeps its points in a list, and a
// controller whose BakeCollider puts the spline's points into the object's EdgeCollider2D.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class Spline
    {
        readonly List<Vector3> points = new List<Vector3>();

        public int GetPointCount()
        {
            return points.Count;
        }

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }

        public void InsertPointAt(int index, Vector3 point)
        {
            points.Insert(index, point);
        }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        public Spline spline { get; } = new Spline();

        public void BakeCollider()
        {
            EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
            if (edge == null)
                return;
            Vector2[] points = new Vector2[spline.GetPointCount()];
            for (int i = 0; i < points.Length; i++)
                points[i] = spline.GetPosition(i);
            edge.points = points;
        }
    }
}
