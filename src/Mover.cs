/*
 * Moves an object along one axis at Speed units per second, starting delay seconds after its first
 * Update. With stopAtPos off, it moves forever. With stopAtPos on, it moves until its world
 * coordinate passes stopPoint. If moveBack is also set, it then moves at backSpeed until it passes
 * its start position, and repeats. Translate works in local space, while every comparison uses
 * world position.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public float delay;
    
    public enum MoveAxis
    {
        hor, vert
    }
    
    public MoveAxis axis;
    public float Speed;

    public bool stopAtPos;
    public bool moveBack;
    private bool isMovingBack = false;
    /// <summary>
    /// Applied as given rather than reversed, so it needs the opposite sign of Speed to head back.
    /// For example, Speed 2 with backSpeed -3.
    /// </summary>
    public float backSpeed;
    public float stopPoint;

    private Vector2 startPos;

    private float time;

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        time += Time.deltaTime;

        if (time < delay)
            return;

        if (axis == MoveAxis.vert)
        {
            if (!stopAtPos)
            {
                transform.Translate(Vector2.up * Speed * Time.deltaTime);
            }
            else
            {
                if (!isMovingBack)
                {
                    // For example, with Speed 2, stopPoint 5 and start y 0, it moves up while y <
                    // 5. The last frame can overshoot slightly past 5.
                    if ((Speed > 0 && transform.position.y < stopPoint) || (Speed < 0 && transform.position.y > stopPoint))
                        transform.Translate(Vector2.up * Speed * Time.deltaTime);

                }
                    if (isMovingBack)
                    {
                        if ((Speed > 0 && transform.position.y > startPos.y) || (Speed < 0 && transform.position.y < startPos.y))
                        {
                            transform.Translate(Vector2.up * backSpeed * Time.deltaTime);
                        }
                    }
               

                // Turning back needs the position strictly past stopPoint. An object that lands
                // exactly on stopPoint stops there and never reverses.
                if (moveBack && !isMovingBack && ((Speed > 0 && transform.position.y > stopPoint) || (Speed < 0 && transform.position.y < stopPoint)))
                    isMovingBack = true;

                else if (isMovingBack && ((Speed > 0 && transform.position.y < startPos.y) || (Speed < 0 && transform.position.y > startPos.y)))
                    isMovingBack = false;
            }
        }
        else
        {
            if (!stopAtPos)
            {
                transform.Translate(Vector2.right * Speed * Time.deltaTime);
            }
            else
            {
                if (!isMovingBack)
                {
                    // Same forward, back and switching rules as the vertical branch, applied to x.
                    if ((Speed > 0 && transform.position.x < stopPoint) || (Speed < 0 && transform.position.x > stopPoint))
                        transform.Translate(Vector2.right * Speed * Time.deltaTime);

                }
                if (isMovingBack)
                {
                    if ((Speed > 0 && transform.position.x > startPos.x) || (Speed < 0 && transform.position.x < startPos.x))
                    {
                        transform.Translate(Vector2.right * backSpeed * Time.deltaTime);
                    }
                }


                if (moveBack && !isMovingBack && ((Speed > 0 && transform.position.x > stopPoint) || (Speed < 0 && transform.position.x < stopPoint)))
                    isMovingBack = true;

                else if (isMovingBack && ((Speed > 0 && transform.position.x < startPos.x) || (Speed < 0 && transform.position.x > startPos.x)))
                    isMovingBack = false;
            }
        }
    }
}
