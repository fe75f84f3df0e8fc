// Stands in for the touch-joystick asset: the dual, left-only and right-only touch controllers, the two
// joysticks and the dual controller's jump button. There is no touch screen here: a joystick's direction
// is set by the host's input through the stand-in extra SetInputDirection; the jump button takes a
// pointer's down and up (the host's press). SetJoystickVisible shows a joystick's images, or hides them
// while the joystick is not always visible (it would appear under the finger).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DualJoystickTouchContoller : MonoBehaviour
{
    public static DualJoystickTouchContoller Instance;
    public LeftJoystick leftJoystick;
    public RightJoystick rightJoystick;
    public JoystickJumpButton jumpButton;
    public float maxHeight;
    public bool leftJoystickAlwaysVisible, rightJoystickAlwaysVisible;

    void Awake()
    {
        Instance = this;
    }

    public void SetJoystickVisible()
    {
        if (leftJoystick != null)
            JoystickImages.Show(leftJoystick, leftJoystickAlwaysVisible);
        if (rightJoystick != null)
            JoystickImages.Show(rightJoystick, rightJoystickAlwaysVisible);
    }
}

public class LeftJoystickTouchContoller : MonoBehaviour
{
    public LeftJoystick leftJoystick;
    public float maxHeight;
    public bool leftJoyStickAlwaysVisible;

    public void SetJoystickVisible()
    {
        if (leftJoystick != null)
            JoystickImages.Show(leftJoystick, leftJoyStickAlwaysVisible);
    }
}

public class RightJoystickTouchContoller : MonoBehaviour
{
    public float maxHeight;
}

static class JoystickImages
{
    internal static void Show(Component joystick, bool visible)
    {
        foreach (Image image in joystick.GetComponentsInChildren<Image>(true))
            image.enabled = visible;
    }
}

public class LeftJoystick : MonoBehaviour
{
    public bool joystickStaysInFixedPosition, joystickStaysUnderPointer;
    Vector2 inputDirection;

    public Vector2 GetInputDirection()
    {
        return inputDirection;
    }

    public Vector2 GetInputDirNotReset()
    {
        return inputDirection;
    }

    // Stand-in extra: the host's input sets the direction.
    public void SetInputDirection(Vector2 direction)
    {
        inputDirection = direction;
    }
}

public class RightJoystick : MonoBehaviour
{
    public bool joystickStaysInFixedPosition, joystickStaysUnderPointer;
    public Image joystickKnobImage;
    Vector2 inputDirection;

    public Vector2 GetInputDirection()
    {
        return inputDirection;
    }

    // Stand-in extra: the host's input sets the direction.
    public void SetInputDirection(Vector2 direction)
    {
        inputDirection = direction;
    }
}

public class JoystickJumpButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool down;
    int downFrame = -1;

    // True through the first frame in which it is asked after the button went down.
    public bool GetButtonDown()
    {
        if (down && downFrame < 0)
            downFrame = Time.frameCount;
        return down && downFrame == Time.frameCount;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!down)
            downFrame = -1;
        down = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        down = false;
    }
}
