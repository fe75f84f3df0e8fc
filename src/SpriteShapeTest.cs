/*
 * Inserts five zigzag points into the attached sprite shape's spline, one every half second,
 * rebaking its collider after each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class SpriteShapeTest : MonoBehaviour
{
    SpriteShapeController controller; Spline spline;
    public AnimationCurve curve;
    public float curveMod;
    Vector2 pointStart;
    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<SpriteShapeController>();
        spline = controller.spline;

        StartCoroutine(addDots());
    }

    IEnumerator addDots()
    {
        Vector2 offset = new Vector2(5, 5);
        for (int i = 0; i < 5; i++)
        {
            // Inserting at index 1 shifts later points up, so index 2 holds what index 1 held
            // before.
            pointStart = spline.GetPosition(2);
            spline.InsertPointAt(1, pointStart + offset); controller.BakeCollider();
            // Alternates (5,5) and (-5,-5).
            offset = -offset;
            yield return new WaitForSeconds(.5f);
        }
    }
}
