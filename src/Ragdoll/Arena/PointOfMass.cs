using UnityEngine;

namespace Ragdoll.Arena
{
    public class PointOfMass : MonoBehaviour
    {
        public Transform massPoint;
        public Rigidbody2D rb;

        // Start is called before the first frame update
        void Start()
        {
            rb.centerOfMass = rb.transform.InverseTransformPoint(massPoint.position);
        }
    }
}
