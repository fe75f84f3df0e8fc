/*
 * Slides the wall down at speed while move is set, stopping once its y drops below endPos.
 */
using UnityEngine;

public class TutorialWallAnim : MonoBehaviour
{
    internal bool move;
    public float speed;
    public float endPos;

    private void Update()
    {
        if (move && transform.position.y >= endPos)
            transform.Translate(Vector2.down * speed * Time.deltaTime);
    }
}
