/*
 * Holds, per UI RectTransform, three layout profiles for tablet, wide and ultra-wide screens; each
 * Set method copies the RectTransform's current anchors, pivot and offsets into one profile.
 * UIElementsReseter applies them back.
 */
using System;
using UnityEngine;

[Serializable]
public class UIElement
{
    public string Description;
    public RectTransform UI;
    public WideElement wide;
    public UltraWideElement ultraWide;
    public TabElement tab;

    public void SetUltraWide()
    {
        ultraWide.Min = UI.anchorMin;
        ultraWide.Max = UI.anchorMax;
        ultraWide.Pivot = UI.pivot;
        ultraWide.Left = UI.offsetMin.x;
        ultraWide.Bottom = UI.offsetMin.y;
        // Right and Top are stored negated, matching how SetElementRT writes offsetMax; offsetMax
        // (-10,-20) becomes Right 10, Top 20.
        ultraWide.Right = -UI.offsetMax.x;
        ultraWide.Top = -UI.offsetMax.y;
    }
    public void SetWide()
    {
        wide.Min = UI.anchorMin;
        wide.Max = UI.anchorMax;
        wide.Pivot = UI.pivot;
        wide.Left = UI.offsetMin.x;
        wide.Bottom = UI.offsetMin.y;
        wide.Right = -UI.offsetMax.x;
        wide.Top = -UI.offsetMax.y;
    }

    public void SetTablet()
    {
        tab.Min = UI.anchorMin;
        tab.Max = UI.anchorMax;
        tab.Pivot = UI.pivot;
        tab.Left = UI.offsetMin.x;
        tab.Bottom = UI.offsetMin.y;
        tab.Right = -UI.offsetMax.x;
        tab.Top = -UI.offsetMax.y;
    }
}

[Serializable]
public class Element
{
    /// <summary>
    /// Only profiles with this set are applied; others leave the RectTransform as it is.
    /// </summary>
    public bool useCurrentSetup;
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
    public Vector2 Min;
    public Vector2 Max;
    public Vector2 Pivot;
}

[Serializable]
public class WideElement : Element
{
}
[Serializable]
public class TabElement : Element
{
}
[Serializable]
public class UltraWideElement : Element
{
}
