using Cinemachine;
using UnityEngine;

/// <summary>
/// The level's follow camera. The local player hands it its transform when it spawns.
/// </summary>
public class CameraGroupSetup : MonoBehaviour
{
    public CinemachineVirtualCamera followCam;

    public void SetCameraPosition(Transform target)
    {
        followCam.m_Follow = target;
    }
}
