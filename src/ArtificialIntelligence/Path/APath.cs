using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // Path through the waypoints; the bot turns to the next point once it crosses the turn boundary turnDst before a point
    internal class APath
    {
        internal readonly Vector3[] lookPoints;
        internal readonly Line[] turnBoundaries;
        internal readonly int finishLineIndex;

        // stoppingDst: the bot does not slow down near the end, so it is not used
        internal APath (Vector3[] waypoints, Vector3 start, float turnDst, float stoppingDst)
        {
            lookPoints = waypoints;
            turnBoundaries = new Line[lookPoints.Length];
            finishLineIndex = turnBoundaries.Length - 1;

            Vector2 previousPoint = start;
            for (int i = 0; i < lookPoints.Length; i++)
            {
                Vector2 currentPoint = lookPoints[i];
                Vector2 dirToCurrentPoint = (currentPoint - previousPoint).normalized;
                Vector2 turnBoundaryPoint = (i == finishLineIndex) ? currentPoint : currentPoint - dirToCurrentPoint * turnDst;
                turnBoundaries[i] = new Line(turnBoundaryPoint, previousPoint - dirToCurrentPoint * turnDst);
                previousPoint = turnBoundaryPoint;
            }
        }

        internal void DrawWithGizmos ()
        {
            Gizmos.color = Color.black;
            foreach (Vector3 p in lookPoints)
            {
                Gizmos.DrawCube(p, Vector3.one * 0.5f);
            }

            Gizmos.color = Color.white;
            foreach (Line l in turnBoundaries)
            {
                Vector2 along = new Vector2(-l.approachNormal.y, l.approachNormal.x);
                Gizmos.DrawLine(l.pointOnLine - along, l.pointOnLine + along);
            }
        }
    }
}
