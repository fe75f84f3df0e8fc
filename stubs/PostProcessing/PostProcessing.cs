// Stands in for the Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): a layer that is
// switched on and off, and a volume with its blend weight. Nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour { }

    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
