/*
 * Groups six sprite references, a plain and a premium set of three, editable in the Unity
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class Sprites
{
    public Sprite wide;
    public Sprite ultraWide;
    public Sprite tab;
    public Sprite premiumWide;
    public Sprite premiumUltraWide;
    public Sprite premiumTab;
}
