using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // A line through a point, square to the way the bot comes from; tells when the bot has gone past it
    internal struct Line
    {
        internal Vector2 pointOnLine;
        internal Vector2 approachNormal;

        internal Line (Vector2 _pointOnLine, Vector2 _pointPerpendicularToLine)
        {
            this.pointOnLine = _pointOnLine;
            this.approachNormal = (_pointOnLine - _pointPerpendicularToLine).normalized;
        }

        internal bool HasCrossedLine (Vector2 p)
        {
            return Vector2.Dot(p - pointOnLine, approachNormal) >= 0;
        }
    }
}
