// Stands in for Cinemachine: a virtual camera holding its follow target and lens, and an impulse source.
// Nothing here drives the real camera or shakes it.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 10f };
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse() { }
    }
}
