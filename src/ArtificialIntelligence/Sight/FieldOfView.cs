/*
 * Answers whether a target is visible from an eye point by casting a 2D ray toward it, checked
 * against an obstacle layer mask. IsOnSight runs CheckSight, which stores the answer in
 * CanSeeTarget and the target in _target. The editor gizmo then draws a line to that target, red
 * when it is visible and white when it is blocked.
 */
using UnityEngine;

namespace ArtificialIntelligence.Sight
{
    public class FieldOfView : MonoBehaviour
    {
        // Detect objects end enemyes

        // Fiels of view
        const float fieldOfView = 360f;
        Vector3 LastKnowSighting = Vector3.zero;
        [SerializeField]
        private bool isDebugLine = true;
        [SerializeField]
        internal Transform EyePoint;
        [SerializeField]
        internal LayerMask obstacleMask;
        private bool CanSeeTarget;
        [SerializeField]
        internal Transform _target;

        bool ClearLineOfSight (Transform target)
        {
            _target = target;
            var dirToTarget =  target.transform.position - EyePoint.position;
            float distToTarget = dirToTarget.magnitude;
            var dirNorm = dirToTarget / distToTarget;
            // Physics2D.Raycast uses only the x and y coordinates. The ray stops at the target's
            // distance, so obstacles beyond the target do not block it.
            if(!Physics2D.Raycast(EyePoint.position, dirNorm, distToTarget, obstacleMask))
            {
                return true;
            }
            return false;
        }
        private void OnDrawGizmos()
        {
            if (this._target != null && isDebugLine)
            {
                if (CanSeeTarget)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.white;
                }
                // The line starts at this object's position, not at EyePoint.
                Gizmos.DrawLine(transform.position, _target.position);                
            }
        }
        void CheckSight(Transform target)
        {
            // A null target leaves CanSeeTarget unchanged, so IsOnSight then returns the answer
            // from the previous check.
            if(target != null)
            {
                if (ClearLineOfSight(target))
                {
                    CanSeeTarget = true;
                    return;
                }
                CanSeeTarget = false;
            }
        }
        internal bool IsOnSight (Transform target)
        {
            CheckSight(target);
            return CanSeeTarget;
        }
        internal Vector2 NormalizedDirection(Transform target)
        {
            var Direction = target.position - transform.position;
            float distance = Direction.magnitude;
            return (Direction / distance).normalized;
        }
    }
}
