/*
 * Base types for FancyScrollView cells. A cell receives a shared context, its data index, its
 * content and its scroll position through virtual hooks. The NullContext variants are for views
 * that need no context.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public sealed class FancyScrollViewNullContext
    {
    }

    public class FancyScrollView<TData> : FancyScrollView<TData, FancyScrollViewNullContext>
    {
    }

    public class FancyScrollViewCell<TData, TContext> : MonoBehaviour
        where TContext : class
    {
        public virtual void SetContext(TContext context)
        {
        }

        public int DataIndex { get; set; }

        public virtual void UpdateContent(TData itemData)
        {
        }

        public virtual void UpdatePosition(float position)
        {
        }

        /// <summary>
        /// By default, visibility simply turns the cell's GameObject on or off.
        /// </summary>
        public virtual void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }

    public class FancyScrollViewCell<TData> : FancyScrollViewCell<TData, FancyScrollViewNullContext>
    {
    }
}
