/*
 * Fires one Cinemachine impulse from this object's impulse source on start.
 */
using UnityEngine;

using Cinemachine;

public class EndGameCamShake : MonoBehaviour
{
    void Start()
    {
        GetComponent<CinemachineImpulseSource>().GenerateImpulse();
    }
}
