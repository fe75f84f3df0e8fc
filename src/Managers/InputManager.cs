/*
 * Translates the saved ControlsType into movement, aim, jump and fire readings for the local
 * fighter. Each query reads the setting again, so a change takes effect on the next call. The
 * default value and floatJoysticks read the DualJoystickTouchContoller singleton, while
 * moveAndShoot and joyAndButs read the controls of the InputSelector found in Start. When
 * disableControls is set, every reading becomes neutral: a zero vector, false or 0.
 */
using UnityEngine;

namespace Managers
{
    class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Found once in Start. The moveAndShoot and joyAndButs branches read through it, so those
        /// layouts need an InputSelector in the scene.
        /// </summary>
        private InputSelector selector;
        public bool disableControls;


        private void Start()
        {
            selector = FindObjectOfType<InputSelector>();
        }

        /// <summary>
        /// Aim direction. The default and float layouts use the right touch joystick; the two
        /// button layouts use the selector's left joystick, read with GetInputDirNotReset. Any
        /// other layout returns zero.
        /// </summary>
        internal Vector2 GunJoystick()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

            if (disableControls)
            {
                return Vector2.zero;
            }
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.fixedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.rightJoystick.GetInputDirection();

            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    return selector.leftJoystick.GetInputDirNotReset();
                }

                return Vector2.zero;
            }
            return Vector2.zero;
        }

        /// <summary>
        /// The Space key jumps in every layout, but the touch jump button counts only for the
        /// default value. In floatJoysticks, pushing the left stick up past 0.1 while keeping x
        /// within ±0.5 jumps, so (0.3, 0.6) jumps and (0.7, 0.6) does not. moveAndShoot uses the
        /// right side button and joyAndButs the side jump button.
        /// </summary>
        internal bool Jump()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

            if (disableControls)
            {
                return false;
            }

            if (Input.GetKeyDown(KeyCode.Space) || (DualJoystickTouchContoller.Instance.jumpButton.GetButtonDown() && controlsType == InputType.fixedJoysticks))
            {
                return true;
            }
            else if (controlsType == InputType.floatJoysticks && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().y > 0.1f && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x >= -0.5 && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x <= 0.5f)
            {
                return true;
            }
            else if (controlsType == InputType.moveAndShoot)
            {
                return selector.rightSideButton.GetButton();

            }
            else if (controlsType == InputType.joyAndButs)
            {
                return selector.sideJump.GetButton();
            }
            return false;
        }

        /// <summary>
        /// Any positive x counts, so there is no dead zone. The arrow key only counts in the
        /// default and float layouts, and only when that left joystick exists. disableControls is
        /// applied after the readings, so it overrides them.
        /// </summary>
        internal void MoveToTheRight(out bool rightPressed)
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            rightPressed = false;

            if (controlsType == InputType.floatJoysticks || controlsType == InputType.fixedJoysticks)
            {
                if (DualJoystickTouchContoller.Instance.leftJoystick != null)
                {
                    rightPressed = Input.GetKey(KeyCode.RightArrow) || DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x > 0f;
                }
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    rightPressed = selector.leftJoystick.GetInputDirection().x > 0f;
                }
            }

            if (disableControls)
            {
                rightPressed = false;
            }
        }

        /// <summary>
        /// Mirror of MoveToTheRight: it uses negative x and the left arrow key, and disableControls
        /// is applied last in the same way.
        /// </summary>
        internal void MoveToTheLeft(out bool leftPressed)
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            leftPressed = false;

            if (controlsType == InputType.floatJoysticks || controlsType == InputType.fixedJoysticks)
            {
                if (DualJoystickTouchContoller.Instance.leftJoystick != null)
                {
                    leftPressed = Input.GetKey(KeyCode.LeftArrow) || DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x < 0;
                }
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    leftPressed = selector.leftJoystick.GetInputDirection().x < 0f;
                }
            }

            if (disableControls)
            {
                leftPressed = false;
            }
        }

        /// <summary>
        /// Raw x of the movement joystick for the active layout, in the joystick's own range,
        /// without the keyboard arrows. Unknown layouts return 0.
        /// </summary>
        internal float GetHorizontalMovement()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

            if (disableControls)
            {
                return 0;
            }
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.fixedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x;

            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                return selector.leftJoystick.GetInputDirection().x;
            }
            return 0f;
        }

        /// <summary>
        /// Full movement vector from the same joystick that GetHorizontalMovement reads, with a
        /// zero vector for unknown layouts.
        /// </summary>
        internal Vector2 GetJoystickMovement()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

            if (disableControls)
            {
                return Vector2.zero;
            }
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.fixedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection();

            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                return selector.leftJoystick.GetInputDirection();
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Fire is only read in joyAndButs, from the selector's side fire button; every other
        /// layout reports false.
        /// </summary>
        internal bool FirePressed()
        {
            if (disableControls)
            {
                return false;
            }
            if ((InputType)PlayerGlobalSettings.Instance.ControlsType == InputType.joyAndButs)
            {
                return selector.sideFire.GetButton();

            }
            return false;
        }


        private bool IsEditor()
        {
            return false;
        }
    }
}
