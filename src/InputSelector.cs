/*
 * Picks one of four on-screen control layouts from the saved controls type, then sets up the touch
 * controllers, sticks, side buttons and image alpha to match. It also keeps the attack icon in
 * step with whether the player holds a gun. Awake records the two sticks' starting anchored
 * positions. Start gathers the stick images, gives touchHeightMax to all three touch controllers,
 * waits two frames and calls SetInput. Calling SetInput again switches layouts at runtime, and
 * Update does nothing until pl is assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Person;

public class InputSelector : MonoBehaviour
{

	public InputImages images;

	/// <summary>
	/// The Range attribute limits all three values to 0–1 in the Inspector; the two alphas replace
	/// only the alpha channel of the control images.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float touchHeightMax, semiTransparentAlpha, filledAlpha;

	/// <summary>
	/// SetInput sets this from the global controls type, but Update reads the global setting
	/// directly instead.
	/// </summary>
	internal InputType inputType;
	public DualJoystickTouchContoller dualController;
	public RightJoystickTouchContoller rightCon;
	public LeftJoystickTouchContoller leftJoyCon;

	public RightJoystick rightJoystick;
	public RectTransform rightRect;

	public LeftJoystick leftJoystick;
	public RectTransform leftRect;

	public GameObject rightJoyObj, leftJoyObj, rightSideButObj, jumpButton;

	public ButtonCon.ButtonController rightSideButton;
	public ButtonCon.ButtonController sideJump;
	public ButtonCon.ButtonController sideFire;

	public GameObject sideButtons;

	/// <summary>
	/// The fixed layouts use these to put the sticks back where the scene placed them.
	/// </summary>
	private Vector2 leftStartPos, rightStartPos;

	/// <summary>
	/// These are filled in Start and iterated by SetJoystTransparent and SetJoystFilled, so neither
	/// may run before Start.
	/// </summary>
	private Image[] leftJoyImages, rightJoyImages;
	public Image[] sideButImages;

	internal Player pl;

    private void Awake()
    {
        // These are captured in Awake, before Start or any layout method can move the rects.
        leftStartPos = leftRect.anchoredPosition;
        rightStartPos = rightRect.anchoredPosition;
    }

    IEnumerator Start()
	{
		leftJoyImages = leftJoyObj.GetComponentsInChildren<Image>();
		rightJoyImages = rightJoyObj.GetComponentsInChildren<Image>();

		// All three controllers get the same limit, so switching layouts does not change the
		// allowed touch height.
		rightCon.maxHeight = leftJoyCon.maxHeight = dualController.maxHeight = touchHeightMax;
		// SetInput runs on the coroutine's third frame, after the arrays and limits above are set.
		yield return null;
		yield return null;
		SetInput();
	}

	public void SetInput()
	{
		// ControlsType is an integer cast to InputType, and a value that matches none of the four
		// branches leaves the current layout untouched.
		inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

		if (inputType == InputType.floatJoysticks)
		{
			SetFloatJoystick();
		}
		else if (inputType == InputType.fixedJoysticks)
		{
			SetFixedJoysticks();
		}
		else if (inputType == InputType.moveAndShoot)
		{
			SetMoveShoot();
		}
		else if (inputType == InputType.joyAndButs)
		{
			SetJoyWithButtons();
		}
	}

	/// <summary>
	/// Both sticks are shown at their recorded start positions. The left stick stays put, the right
	/// one follows the pointer, and the dual controller's jump button is shown.
	/// </summary>
	void SetFixedJoysticks()
	{
		sideButtons.SetActive(false);
		// Every layout enables exactly one of the three controllers and disables the other two.
		dualController.enabled = true;
		leftJoyCon.enabled = false;
		rightCon.enabled = false;

		rightSideButObj.SetActive(false);
		jumpButton.SetActive(true);

		Vector2 pivotright = rightRect.pivot;
		Vector2 pivotleft = leftRect.pivot;

		rightRect.anchoredPosition = rightStartPos;
		leftRect.anchoredPosition = leftStartPos;

        rightRect.pivot = pivotright;
		leftRect.pivot = pivotleft;

        rightJoyObj.SetActive(true);
		leftJoyObj.SetActive(true);

		dualController.jumpButton.gameObject.SetActive(true);

		dualController.rightJoystickAlwaysVisible = true;
		dualController.leftJoystickAlwaysVisible = true;
		leftJoystick.joystickStaysInFixedPosition = false;
		leftJoystick.joystickStaysUnderPointer = false;

		rightJoystick.joystickStaysInFixedPosition = false;
		rightJoystick.joystickStaysUnderPointer = true;

		SetJoystFilled();
		dualController.SetJoystickVisible();
	}

	/// <summary>
	/// Both sticks stay hidden until touched and follow the pointer. The dual controller's jump
	/// button is hidden, but the standalone jump button is shown.
	/// </summary>
	void SetFloatJoystick()
	{
		sideButtons.SetActive(false);
		dualController.enabled = true;
		leftJoyCon.enabled = false;
		rightCon.enabled = false;

		rightSideButObj.SetActive(false);
		jumpButton.SetActive(true);

		rightJoyObj.SetActive(true);
		leftJoyObj.SetActive(true);
		dualController.jumpButton.gameObject.SetActive(false);

		dualController.rightJoystickAlwaysVisible = false;
		dualController.leftJoystickAlwaysVisible = false;
        leftJoystick.joystickStaysInFixedPosition = false;
		leftJoystick.joystickStaysUnderPointer = true;
		rightJoystick.joystickStaysInFixedPosition = false;
		rightJoystick.joystickStaysUnderPointer = true;

		SetJoystFilled();
		dualController.SetJoystickVisible();
	}

	/// <summary>
	/// Only the left stick is used, hidden until touched and following the pointer, with the
	/// right-side button object shown in place of the right stick.
	/// </summary>
	void SetMoveShoot()
	{
		sideButtons.SetActive(false);
		dualController.jumpButton.gameObject.SetActive(false);
		rightJoyObj.SetActive(false);
		leftJoyObj.SetActive(true);
		dualController.enabled = false;
		rightCon.enabled = false;
		leftJoyCon.enabled = true;
		rightSideButObj.SetActive(true);
		leftJoyCon.leftJoyStickAlwaysVisible = false;
        leftJoystick.joystickStaysInFixedPosition = false;
		leftJoystick.joystickStaysUnderPointer = true;

		SetJoystFilled();
		leftJoyCon.SetJoystickVisible();
	}

	/// <summary>
	/// The left stick is fixed at its start position and always visible, beside the side buttons.
	/// This is the only layout that uses the semi-transparent alpha.
	/// </summary>
	void SetJoyWithButtons()
	{
		sideButtons.SetActive(true);
		rightJoyObj.SetActive(false);
		leftJoyObj.SetActive(true);
		jumpButton.SetActive(false);
		dualController.enabled = false;
		rightCon.enabled = false;
		leftJoyCon.enabled = true;
		rightSideButObj.SetActive(false);

		// No other layout changes leftJoystick.enabled.
		leftJoystick.enabled = true;
		leftJoystick.joystickStaysInFixedPosition = false;
		leftJoystick.joystickStaysUnderPointer = false;
		leftJoyCon.leftJoyStickAlwaysVisible = true;

		Vector2 pivotleft = leftRect.pivot;
		leftRect.anchoredPosition = leftStartPos;
		leftRect.pivot = pivotleft;

		SetJoystTransparent();
		leftJoyCon.SetJoystickVisible();
	}


	/// <summary>
	/// Only the alpha changes here: RGB stays as it was, and left, right and side images all get
	/// the same alpha, even when their objects are inactive.
	/// </summary>
	void SetJoystTransparent()
	{
		var scene = SceneManager.GetActiveScene();
		// Scenes whose names start with "Tutorial " keep whatever alpha their images already have.
		if (scene.name.StartsWith("Tutorial "))
		{
			return;
		}

		foreach (Image im in leftJoyImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, semiTransparentAlpha);
		}

		foreach (Image im in rightJoyImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, semiTransparentAlpha);
		}

		foreach (Image im in sideButImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, semiTransparentAlpha);
		}
	}

	/// <summary>
	/// This works like SetJoystTransparent but with filledAlpha, and the other three layouts use
	/// it.
	/// </summary>
	void SetJoystFilled()
	{
		var scene = SceneManager.GetActiveScene();
		if (scene.name.StartsWith("Tutorial "))
		{
			return;
		}

		foreach (Image im in leftJoyImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, filledAlpha);
		}

		foreach (Image im in rightJoyImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, filledAlpha);
		}

		foreach (Image im in sideButImages)
		{
			im.color = new Color(im.color.r, im.color.g, im.color.b, filledAlpha);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// pl is assigned from outside this class, so until then no icon is swapped.
		if (pl == null) return;
		// When ControlsType is 3, the fire button image shows the fist or fire sprite; otherwise
		// the right stick's knob shows fist or aim. A null gunRB counts as holding no gun.
		if ((InputType)PlayerGlobalSettings.Instance.ControlsType != InputType.joyAndButs)
		{
			if (pl.gunPos.gunRB == null)
			{
				SetFist();
			}
			else
			{
				SetAim();
			}
		}
		else
		{
			if (pl.gunPos.gunRB == null)
			{
				SetFistButton();
			}
			else
			{
				SetAimButton();
			}
		}
	}

	void SetFist()
	{
		if (rightJoystick.joystickKnobImage != images.fist)
		{
			rightJoystick.joystickKnobImage.sprite = images.fist;
		}
	}

	void SetAim()
	{
		if (rightJoystick.joystickKnobImage != images.aim)
		{
			rightJoystick.joystickKnobImage.sprite = images.aim;
		}
	}

	/// <summary>
	/// This changes only the fire image's sprite and leaves the right stick's knob as it was.
	/// </summary>
	void SetFistButton()
	{
		if (images.fireImage != images.fistButton)
		{
			images.fireImage.sprite = images.fistButton;
		}
	}

	void SetAimButton()
	{
		if (images.fireImage != images.fire)
		{
			images.fireImage.sprite = images.fire;
		}
	}

}
