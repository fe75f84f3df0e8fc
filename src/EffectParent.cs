/*
 * When the particle system stops, deactivates this object and detaches it from its parent.
 */
using UnityEngine;

public class EffectParent : MonoBehaviour
{
    public void OnParticleSystemStopped()
    {
        gameObject.SetActive(false);
        transform.parent = null;
    }
}
