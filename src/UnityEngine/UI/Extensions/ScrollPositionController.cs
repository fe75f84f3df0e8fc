/*
 * Holds the scroll position of a FancyScrollView, in data items. Setting it reports the new
 * position to the view (OnUpdatePosition) first, so the cells are placed and filled, and then the
 * index of the item now in focus to every listener (OnIndexChange). The position stays within the
 * data.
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
            if (OnIndexChange != null)
            {
                OnIndexChange(index);
            }
        }
    }
}
