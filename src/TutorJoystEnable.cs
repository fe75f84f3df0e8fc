/*
 * Calls TutorialJoystick.AfterJump once, when a collider carrying a GunPosition with a set gunRB
 * enters the trigger.
 */
using UnityEngine;

public class TutorJoystEnable : MonoBehaviour
{
    public TutorialJoystick tutorCon;
    private bool used;

    void OnTriggerEnter2D(Collider2D other)
    {
        var gun = other.GetComponent<GunPosition>();
        if (!used && gun != null && gun.gunRB != null)
        {
            tutorCon.AfterJump();
            used = true;
        }
    }
}
