/*
 * On death, runs the shared object-death routine, then disables whichever of the two hinge joints
 * is assigned, releasing the chain piece.
 */
using UnityEngine;

namespace Ragdoll.Arena
{
    class ChainHealth: Ragdoll.Obstacle.ObjectHealth
    {
        [Header("For Chain")]
        public HingeJoint2D upperJoint;
        public HingeJoint2D lowerJoint;

        public override void DeathCustom()
        {
            DeathObject();
            if(upperJoint != null)
                upperJoint.enabled = false;
            if(lowerJoint != null)
                lowerJoint.enabled = false;
        }
    }

}
