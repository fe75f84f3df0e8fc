using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.EndlessScroll
{
    public class Item : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

    class ItemMover : MonoBehaviour
    {
    }

    class Scroll : MonoBehaviour
    {
        [SerializeField]
        List<RectTransform> all = new List<RectTransform>();
    }
}
