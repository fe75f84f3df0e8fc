/*
 * Makes a character seem to walk by pushing two leg rigidbodies sideways at their knees, with
 * force from one curve sampled at each leg's own clock. InitializeLegs seeds the clocks from their
 * start times and should run first; FlipLegs picks the push direction for later MoveLegs calls.
 */
using UnityEngine;

//Goal of this class is to make a character appear to be walking.
namespace Person.Helpers
{
    [System.Serializable]
    class LegsAnimation
    {
        [SerializeField] Leg rightLeg;
        [SerializeField] Leg leftLeg;

        [Header("Animation Variables")]
        [SerializeField] AnimationCurve forceCurve;
        [SerializeField] float force = 80;
        /// <summary>
        /// With 3 and a 0.02 fixed step, each leg's clock advances 0.06 per call.
        /// </summary>
        [SerializeField] float timeMod = 3; //How fast to animate

        bool flip = false;

        internal void InitializeLegs()
        {
            // Different start times offset the legs along the curve, so they push at different
            // moments.
            rightLeg.animTime = rightLeg.startTime;
            leftLeg.animTime = leftLeg.startTime;
        }
        internal void FlipLegs(bool _flip)
        {
            flip = _flip;
        }

        //Called within Fixed Update
        internal void MoveLegs()
        {
            rightLeg.animTime += Time.fixedDeltaTime * timeMod;
            leftLeg.animTime += Time.fixedDeltaTime * timeMod;
            if (!flip)
            {
                //Move this leg towards the direction of face.
                rightLeg.rb.AddForceAtPosition(rightLeg.rb.transform.right * forceCurve.Evaluate(rightLeg.animTime) * force, rightLeg.knee.position);
                leftLeg.rb.AddForceAtPosition(leftLeg.rb.transform.transform.right * forceCurve.Evaluate(leftLeg.animTime) * force, leftLeg.knee.position);
            }
            else
            {
                // With flip set, the force points along negative local right, pushing the legs the
                // other way.
                rightLeg.rb.AddForceAtPosition(-rightLeg.rb.transform.transform.right * forceCurve.Evaluate(rightLeg.animTime) * force, rightLeg.knee.position);
                leftLeg.rb.AddForceAtPosition(-leftLeg.rb.transform.transform.right * forceCurve.Evaluate(leftLeg.animTime) * force, leftLeg.knee.position);
            }
        }

    }

    [System.Serializable]
    class Leg
    {
        [SerializeField] internal Rigidbody2D rb;
        [SerializeField] internal Transform knee;
        [SerializeField] internal float startTime;
        /// <summary>
        /// Never reset after initialization, so the curve's wrap mode decides the force past its
        /// last key.
        /// </summary>
        internal float animTime;
    }
}
