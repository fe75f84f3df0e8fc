/*
 * Displays a number of up to two digits by setting the texture sheet start frame of two particle
 * systems: left for tens, right for units.
 */
using UnityEngine;

public class HealingNumbers : MonoBehaviour
{
    public ParticleSystem left;
    public ParticleSystem right;

    public bool freezeRot;

    public void SetNumbers(int num)
    {
        ParticleSystem.TextureSheetAnimationModule tamleft = left.textureSheetAnimation;
        ParticleSystem.TextureSheetAnimationModule tamright = right.textureSheetAnimation;

        if (num < 10)
        {
            left.gameObject.SetActive(false);
            // Numbers below 10 hide the left system and show only the unit digit, e.g. 7 gives (7
            // + 1) / 10 = 0.8.
            tamright.startFrame = (num + 1) / 10f;
        }
        else
        {
            left.gameObject.SetActive(true);
            // For example, 37 gives the tens frame (3 + 1) / 10 = 0.4 and the units frame (7 + 1)
            // / 10 = 0.8.
            tamleft.startFrame = (num / 10 + 1) / 10f;
            tamright.startFrame = (num % 10 + 1) / 10f;
        }
    }

    void Update()
    {
        if (freezeRot)
        {
            // Resets the world rotation every frame, so parent rotation cannot tilt the digits.
            left.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            right.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
        }
    }
}
