/*
 * When the particle system stops, deactivates gun, but only once onCallback is set.
 */
using UnityEngine;

public class DisableGunEffect : MonoBehaviour
{
    internal bool onCallback;
    internal GameObject gun;

    private void OnParticleSystemStopped()
    {
        if (onCallback)
        {
            gun.SetActive(false);
        }
    }
}
