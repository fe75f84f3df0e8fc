/*
 * At start, swaps each opted-in image's sprite for the tablet, wide or ultra-wide variant chosen
 * from the screen aspect, using the same 16:9 and 21:9 thresholds as UIElementsReseter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScaler : MonoBehaviour
{
    public List<UI> userInterfaces = new List<UI>();

    void Start()
    {
        if (userInterfaces != null && userInterfaces.Count > 0)
        {
            foreach (var ui in userInterfaces)
            {
                // Entries with useScaling false keep their assigned sprite.
                if (ui != null && ui.useScaling)
                {
                    ui.image.sprite = GetSpriteForCurrent(ui);
                }
            }
        }
    }

    private Sprite GetSpriteForCurrent(UI ui)
    {
        // For example 2048x1536 is about 1.33, below 16:9, so the tab sprite is used.
        if (GetAspect() < 16f / 9f)
        {
            return ui.sprites.tab;
        }
        else if (GetAspect() >= 16f / 9f && GetAspect() < 21f / 9f)
        {
            return ui.sprites.wide;
        }
        else
        {
            return ui.sprites.ultraWide;
        }
    }

    private float GetAspect()
    {
        return (float) Screen.width / (float) Screen.height;
    }
}

[Serializable]
public class UI
{
    public bool useScaling;
    public Image image;
    public Sprites sprites;
}
