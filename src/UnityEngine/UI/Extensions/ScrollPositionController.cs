/*
 * Holds the scroll position of a FancyScrollView, in data items. Setting it reports the new
 * position to the view (OnUpdatePosition) at once, so the cells are placed and filled, and the
 * index of the item now in focus to every listener (OnIndexChange) on the next Update, once the
 * scroll has settled. The position stays within the data.
 */
using System;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour
    {
        public static event Action<int> OnIndexChange;
        public event Action<float> OnUpdatePosition;

        int dataCount;
        int? settledIndex;

        public void SetDataCount(int dataCount)
        {
            this.dataCount = dataCount;
        }

        public void SetScrollPosition(int index)
        {
            if (dataCount > 0)
            {
                index = Mathf.Clamp(index, 0, dataCount - 1);
            }

            if (OnUpdatePosition != null)
            {
                OnUpdatePosition(index);
            }
            settledIndex = index;
        }

        void Update()
        {
            if (settledIndex == null)
            {
                return;
            }
            int index = settledIndex.Value;
            settledIndex = null;
            if (OnIndexChange != null)
            {
                OnIndexChange(index);
            }
        }
    }
}
