using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // Sits (on the layer "NodeTrigger") where a breakable obstacle blocks the grid; the obstacle frees its node when it breaks
    internal class NodeTrigger : MonoBehaviour
    {
        internal Node node;

        private void Start()
        {
            node = FindObjectOfType<Grid>().NodeFromWorldPoint(transform.position);
        }
    }
}
