/*
 * Stand-in for the FancyScrollView UI library's ScrollPositionController (not available here).
 * Holds the scroll position of a FancyScrollView, in data items. Setting it reports the new
 * position to the view (OnUpdatePosition) at once, so the cells are placed and filled, and the
 * index of the item now in focus to every listener (OnIndexChange) on the next Update, once the
 * scroll has settled. The position stays within the data. A swipe moves the position by the
 * swiped share of the view's width and settles on the nearest item.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float scrollSensitivity = 1f;
        public static event Action<int> OnIndexChange;
        public event Action<float> OnUpdatePosition;

        int dataCount;
        int? settledIndex;
        int currentIndex;
        float dragPosition;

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
            settledIndex = currentIndex = index;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragPosition = currentIndex;
        }

        public void OnDrag(PointerEventData eventData)
        {
            dragPosition = Mathf.Clamp(dragPosition - eventData.delta.x / ((RectTransform)transform).rect.width * scrollSensitivity, 0, Mathf.Max(dataCount - 1, 0));
            if (OnUpdatePosition != null)
            {
                OnUpdatePosition(dragPosition);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            SetScrollPosition(Mathf.RoundToInt(dragPosition));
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
