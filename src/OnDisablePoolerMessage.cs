/*
 * Reports when its object is enabled or disabled to the pooler's live effect count.
 */
using UnityEngine;

public class OnDisablePoolerMessage : MonoBehaviour
{
    private void OnEnable()
    {
        ObjectPooler.instance.EnableEffect();
    }

    void OnDisable()
    {
        ObjectPooler.instance.DisableEffect();
    }
}
