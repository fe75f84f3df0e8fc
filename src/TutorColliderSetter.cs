/*
 * Positions this object at the left edge of a camera view: once at start from the virtual camera,
 * or every frame from cam2 when forTwo is set, deactivating itself once health drops to zero.
 */
using UnityEngine;
using Cinemachine;

public class TutorColliderSetter : MonoBehaviour
{
    [SerializeField] internal Ragdoll.HealthSystem.Health health;
    public CinemachineVirtualCamera cam;
    public bool forTwo;
    public Camera cam2;

    void Start()
    {
        if (!forTwo)
        {
            float screenRatio = (float) Screen.width / (float) Screen.height;
            float targetOrthographicSize = cam.m_Lens.OrthographicSize;
            // Aspect times orthographic size is half the view width; 1920x1080 with size 5 places
            // it about 8.89 units left of the camera.
            float orthSize = screenRatio * targetOrthographicSize;

            transform.position = new Vector3(cam.transform.position.x - orthSize, transform.position.y, transform.position.z);
        }
    }

    private void Update()
    {
        if (forTwo)
        {
            if (health.health <= 0)
                gameObject.SetActive(false);
            float screenRatio = (float) Screen.width / (float) Screen.height;
            float targetOrthographicSize = cam2.orthographicSize;
            float orthSize = screenRatio * targetOrthographicSize;

            transform.position = new Vector3(cam2.transform.position.x - orthSize, transform.position.y, transform.position.z);
        }
    }
}
