/*
 * Keeps a marker sprite yOffset plus 0.7 above its target every LateUpdate, after movement has
 * run. SetColor swaps in the sprite it is given.
 */
using UnityEngine;

public class Mark : MonoBehaviour
{                                               
    public float yOffset = 0f;
    private float newMarkDelta = 0.7f;

    public Transform target;

    public void SetColor(Sprite spr)
    {
        GetComponent<SpriteRenderer>().sprite = spr;
    }

    private void LateUpdate()
    {
        transform.position = new Vector2(target.position.x, target.position.y + yOffset + newMarkDelta);
        // The marker shares the target's x, so this points transform.up straight up whenever the
        // total offset is positive.
        transform.up = transform.position - target.position;
    }
}
