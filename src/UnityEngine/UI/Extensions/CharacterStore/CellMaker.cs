/*
 * On Awake, wraps each Character in the serialized list in a CellDto, keeping the list order, and
 * passes the list to the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class CellMaker : MonoBehaviour
    {
        /// <summary>
        /// This list must already be filled when Awake runs; if it is empty, the scroll view gets
        /// no cells.
        /// </summary>
        [HideInInspector, SerializeField] internal List<Character> all = new List<Character>();
        [SerializeField] private ScrollView scrollView;

        void Awake()
        {
            var list = Enumerable.Range(0, all.Count).Select(i =>
                new CellDto()
                {
                    person = all[i],
                }).ToList();

            scrollView.UpdateData(list);
        }
    }
}
