/*
 * On start, plays the shared acid pool clip through this object's AudioSource when that clip
 * exists and sound is enabled.
 */
using UnityEngine;

public class AudioForAcidPool : MonoBehaviour
{
    AudioSource source;

    private void Start()
    {
        source = GetComponent<AudioSource>();

        if (AudioManager.instance.audioFiles.acidPoolAudio != null && PlayerGlobalSettings.Instance.Sound)
        {
            source.clip = AudioManager.instance.audioFiles.acidPoolAudio;
            source.Play();
        }
    }
}
