/*
 * Once the startSpawn message has arrived, flags any touch in the right half of the screen. Every
 * frame, Update first clears all the touch flags and the swipe direction. After Messenger delivers
 * startSpawn, which is only heard between OnEnable and OnDisable, it sets rightSidePressed while
 * any touch lies in the right half of the screen. startDetection is never reset, so detection
 * continues once started.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeDetector : MonoBehaviour
{
    private int touchId;

    [SerializeField]
    private bool detectSwipeOnlyAfterRelease;

    [SerializeField]
    private float minDistYSwipeJump = 20f;

    public float minMagnMoveJump;
    public float buttonWidthPart;

    internal bool swipedUp, leftPressed, rightPressed, rightSidePressed;

    internal Vector2 swipeDir;

    private Touch[] touches;

    private bool startDetection;
    private InputType type;

    private void Update()
    {
        type = (InputType)PlayerGlobalSettings.Instance.ControlsType;
        // Resetting every frame means each flag holds only for the frame in which it was set.
        swipedUp = false;
        rightPressed = false;
        leftPressed = false;
        swipeDir = Vector2.zero;
        rightSidePressed = false;
        if (startDetection)
        {
            touches = Input.touches;
            for (int i = 0; i < touches.Length; i++)
            {
                // Screen.width / 2 is integer division, so on a 1080 screen x = 540 is not counted
                // but 541 is.
                if (touches[i].position.x > Screen.width / 2 && touches[i].position.x < Screen.width)
                {
                    rightSidePressed = true;
                    // Returning on the first right-side touch leaves the flag true for this frame.
                    return;
                }
                rightSidePressed = false;
            }
        }
    }

    private void onStart()
    {
        startDetection = true;
    }

    void OnEnable()
    {
        Messenger.AddListener("startSpawn", onStart);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("startSpawn", onStart);
    }
}
