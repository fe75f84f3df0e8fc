/*
 * On Awake, picks each element's tablet, wide or ultra-wide profile from the screen aspect and
 * applies it to its RectTransform. The public GetElement methods capture every element's current
 * layout into one profile, and the Position methods apply one chosen profile regardless of aspect.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIElementsReseter : MonoBehaviour
{
    [SerializeField] private List<UIElement> elements = new List<UIElement>();

    private void Awake()
    {
        if (elements != null && elements.Count > 0)
        {
            foreach (var el in elements)
            {
                if (el != null)
                {
                    SetElementRT(el.UI, GetSpriteForCurrent(el));
                }
            }
        }
    }

    private void SetElementRT(RectTransform rt, Element el)
    {
        // A profile with useCurrentSetup false is skipped, leaving the RectTransform unchanged.
        if (el.useCurrentSetup)
        {
            rt.anchorMin = new Vector2(el.Min.x, el.Min.y);
            rt.anchorMax = new Vector2(el.Max.x, el.Max.y);
            rt.pivot = el.Pivot;
            rt.offsetMin = new Vector2(el.Left, el.Bottom);
            // Negating Right and Top restores the signs flipped when the profile was captured.
            rt.offsetMax = new Vector2(-el.Right, -el.Top);
        }
    }

    private Element GetSpriteForCurrent(UIElement element)
    {
        // Aspect below 16:9 (about 1.78) selects tab, below 21:9 (about 2.33) wide, else
        // ultraWide; 2340x1080 is 2.17, so wide. Portrait screens fall under tab.
        if (GetAspect() < 16f / 9f)
        {
            return element.tab;
        }
        else if (GetAspect() >= 16f / 9f && GetAspect() < 21f / 9f)
        {
            return element.wide;
        }
        else
        {
            return element.ultraWide;
        }
    }

    private float GetAspect()
    {
        // The casts avoid integer division, which would give 1 for 1920/1080.
        return (float) Screen.width / (float) Screen.height;
    }

    public void GetElementWide()
    {
        foreach(var el in elements)
        {
            el.SetWide();
        }
    }

    public void GetElementUltrawide()
    {
        foreach (var el in elements)
        {
            el.SetUltraWide();
        }
    }
    public void GetElementTablet()
    {
        foreach (var el in elements)
        {
            el.SetTablet();
        }
    }

    /// <summary>
    /// Applies the wide profile irrespective of screen aspect, still subject to each profile's
    /// useCurrentSetup.
    /// </summary>
    public void PositionWide()
    {
        if (elements != null && elements.Count > 0)
        {
            foreach (var el in elements)
            {
                if (el != null)
                {
                    SetElementRT(el.UI, el.wide);
                }
            }
        }
    }

    public void PositionUltraWide()
    {
        if (elements != null && elements.Count > 0)
        {
            foreach (var el in elements)
            {
                if (el != null)
                {
                    SetElementRT(el.UI, el.ultraWide);
                }
            }
        }
    }
    public void PositionTablet()
    {
        if (elements != null && elements.Count > 0)
        {
            foreach (var el in elements)
            {
                if (el != null)
                {
                    SetElementRT(el.UI, el.tab);
                }
            }
        }
    }
}
