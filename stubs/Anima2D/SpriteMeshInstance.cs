// Stands in for Anima2D's SpriteMeshInstance: a skinned sprite component holding its sorting layer name.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public string sortingLayerName = "Default";
    }
}
