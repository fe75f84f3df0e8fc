/*
 * On enable, sets the start rotation of each listed particle system from normal, so sheet-based
 * effects line up with the surface they appear on.
 */
using UnityEngine;

public class RotateTextureSheet : MonoBehaviour
{
    public ParticleSystem[] systemWithSheet;
    [HideInInspector]
    public Vector2 normal;
    public rotType type;
    public enum rotType
    {
        type1,
        type2
    }

    private void OnEnable()
    {
        // Vector3.Angle is unsigned, from 0 to 180. The sign flip for type2 and the 360 - angle
        // for normals pointing right turn it into a direction. For example, normal (1,0) with
        // type1 turns 90 into 270.
        var angle = Vector3.Angle(normal, Vector2.up);
        if (type!=rotType.type1)
        {
            angle = -angle;
        }
        if (normal.x > 0)
        {
            angle = 360 - angle;
        }

        foreach (var s in systemWithSheet)
        {
            if (s != null)
            {
                var main = s.main;
                // ParticleSystem startRotation takes radians, so degrees are converted.
                main.startRotation = angle * Mathf.Deg2Rad;
            }
        }
    }
}
