// Stand-in for UnityEngine's Ray2D (Unity is not available here)
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray2D
    {
        Vector2 m_Origin;
        Vector2 m_Direction;

        public Ray2D(Vector2 origin, Vector2 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector2 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }
}
