/*
 * When the particle system stops, deactivates this object if disableThis is set. Otherwise it
 * deactivates disableTarget, or the parent object when no target is assigned.
 */
using UnityEngine;

public class EffectParentDisable : MonoBehaviour
{
    public bool disableThis;
    public GameObject disableTarget;

    public void OnParticleSystemStopped()
    {
        if (!disableThis)
        {
            if (disableTarget == null)
            {
                // This branch needs a parent transform.
                transform.parent.gameObject.SetActive(false);
            }
            else { 
                disableTarget.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
