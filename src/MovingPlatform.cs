/*
 * Carries objects that touch the platform by reparenting them under it on collision and detaching
 * them on exit. For an object tagged Player, or one whose parent is tagged Player, that tagged
 * transform is moved; other objects have their parent moved when they have one, otherwise
 * themselves.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            if (other.transform.CompareTag("Player"))
            {
                if (other.transform.parent != transform)
                {
                    other.transform.parent = transform;
                }
            }
            else if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
            {
                if (other.transform.parent.parent != transform)
                {
                    other.transform.parent.parent = transform;
                }
            }
            else
            {
                // A collider under another root, such as a limb under a body, moves the whole body
                // by reparenting its parent instead of splitting the limb off.
                if (other.transform.parent != null && other.transform.parent != transform && other.transform.parent.parent != transform)
                {
                    other.transform.parent.parent = transform;
                }
                else if (other.transform.parent != transform)
                {
                    other.transform.parent = transform;
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other != null)
        {
            if (other.transform.CompareTag("Player"))
            {
                if (other.transform.parent != null)
                {
                    // Exit sets the parent to null without checking that it is this platform, so
                    // it clears whatever parent the object has.
                    other.transform.parent = null;
                }
            }
            else if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
            {
                if (other.transform.parent.parent != null)
                {
                    other.transform.parent.parent = null;
                }
            }
            else
            {
                // Example: collider C under root R, with R under the platform, clears R's parent
                // and leaves C under R.
                if (other.transform.parent != null && other.transform.parent != transform && other.transform.parent.parent != null)
                {
                    other.transform.parent.parent = null;
                }
                else if (other.transform.parent != null)
                {
                    other.transform.parent = null;
                }
            }
        }
    }
}
