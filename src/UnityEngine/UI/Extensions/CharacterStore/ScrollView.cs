/*
 * Store scroll view. It passes cell data to the base FancyScrollView and follows
 * ScrollPositionController's position updates while it is enabled. After the first frame it sets
 * the spacing between cells from the number of cells in maker.all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class ScrollView : FancyScrollView<CellDto>
    {
        // このスクロールビューにのみ追加されているのでSerializeFieldで受け取っている
        // 他のスクロールビューでも使う場合は依存を外してあげれば良い
        [SerializeField] ScrollPositionController scrollPositionController;
        [SerializeField] CellMaker maker;

        protected void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so re-enabling never adds a duplicate
            // handler.
            scrollPositionController.OnUpdatePosition += UpdatePosition;
        }

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            // For example, 6 cells give 2/6 + 1/6 = 0.5.
            cellInterval = 2f / 6f + 1f / maker.all.Count;
        }

        /// <summary>
        /// データを更新する
        /// </summary>
        public void UpdateData(List<CellDto> data)
        {
            cellData = data;
            // The count is passed to the controller before UpdateContents, so the scroll range
            // matches the new list.
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }

        protected void OnDisable()
        {
            scrollPositionController.OnUpdatePosition -= UpdatePosition;
        }
    }
}
