/*
 * Stand-in for the FancyScrollView UI library's view (not available here).
 * Base of a scroll view that shows a list of data items in a few pooled cells made from the
 * cellBase template under cellContainer. For a scroll position p, the item with data index i sits
 * at cellOffset + (i - p) * cellInterval along the view (0 to 1); items in that range get a cell,
 * which is given its data index, its item when that changes, and its position. Cells with no item
 * in view are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class FancyScrollView<TData, TContext> : MonoBehaviour
        where TContext : class
    {
        [SerializeField, Range(float.Epsilon, 1f)]
        protected float cellInterval = 0.25f;
        [SerializeField, Range(0f, 1f)]
        protected float cellOffset = 0.5f;
        [SerializeField]
        protected GameObject cellBase;
        [SerializeField]
        protected Transform cellContainer;

        protected List<TData> cellData = new List<TData>();

        readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();
        float currentPosition;

        /// <summary>
        /// Gives every cell in view its item again, after cellData changed.
        /// </summary>
        protected void UpdateContents()
        {
            Refresh(currentPosition, true);
        }

        protected void UpdatePosition(float position)
        {
            Refresh(position, false);
        }

        void Refresh(float position, bool contentsChanged)
        {
            currentPosition = position;

            // A cell slot is the data index modulo count, so a cell keeps its item while it stays in view.
            int count = Mathf.CeilToInt(1f / cellInterval);
            while (cells.Count < count)
            {
                var cell = Instantiate(cellBase, cellContainer).GetComponent<FancyScrollViewCell<TData, TContext>>();
                cell.DataIndex = -1;
                cells.Add(cell);
            }

            float firstPosition = position - cellOffset / cellInterval;
            int firstIndex = Mathf.CeilToInt(firstPosition);
            var shown = new bool[cells.Count];

            for (int index = firstIndex; index < firstIndex + count; index++)
            {
                float cellPosition = (index - firstPosition) * cellInterval;
                if (cellPosition > 1f)
                {
                    break;
                }
                if (index < 0 || index >= cellData.Count)
                {
                    continue;
                }

                int slot = (index % count + count) % count;
                var cell = cells[slot];
                shown[slot] = true;
                if (contentsChanged || cell.DataIndex != index || !cell.gameObject.activeSelf)
                {
                    cell.DataIndex = index;
                    cell.SetVisible(true);
                    cell.UpdateContent(cellData[index]);
                }
                cell.UpdatePosition(cellPosition);
            }

            for (int i = 0; i < cells.Count; i++)
            {
                if (!shown[i])
                {
                    cells[i].SetVisible(false);
                }
            }
        }
    }
}
