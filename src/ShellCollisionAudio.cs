/*
 * Plays the shared shell clip when particles collide, for at most soundToPlay collisions per
 * activation. The counter resets in OnEnable.
 */
using UnityEngine;

public class ShellCollisionAudio : MonoBehaviour
{
    AudioSource source;
    public int soundToPlay;
    int played;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        played = 0;
    }

    private void OnParticleCollision(GameObject other)
    {
        if (played < soundToPlay)
        {
            if (AudioManager.instance.audioFiles.shellAudio != null && PlayerGlobalSettings.Instance.Sound)
            {
                source.PlayOneShot(AudioManager.instance.audioFiles.shellAudio);
            }

            // The counter advances even when sound is off, so muted collisions still use up the
            // cap.
            played++;
        }
    }
}
