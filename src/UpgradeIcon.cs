/*
 * Swaps the sprite shown by the assigned logo Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeIcon : MonoBehaviour {

    public Image logo;

    public void SetIcon(Sprite spr)
    {
        logo.sprite = spr;
    }
}
