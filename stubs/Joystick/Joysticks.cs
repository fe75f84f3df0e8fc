// Stands in for the touch-joystick asset: the dual, left-only and right-only touch controllers, the two
// joysticks and the dual controller's jump button. There is no touch screen here: a joystick's direction
// is set by the host's input (aim, move) through the stand-in extra SetInputDirection, and the jump button
// is never pressed. SetJoystickVisible shows a joystick's images, or hides them while the joystick is not
// always visible (it would appear under the finger).
using UnityEngine;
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

public class JoystickJumpButton : MonoBehaviour
{
    public bool GetButtonDown()
    {
        return false;
    }
}
