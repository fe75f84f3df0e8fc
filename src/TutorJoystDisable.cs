/*
 * Hides a tutorial hint on the first press, either through the pointer-down event or a touch that
 * begins over UI; a move hint then advances TutorialJoystick and a jump hint logs a tutorial step.
 * It also forces the hint images back to their starting colours each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorJoystDisable : MonoBehaviour, IPointerDownHandler
{
    public TutorType type;
    public enum TutorType
    {
        fire,
        jump,
        move
    }

    public GameObject animObject;
    public TutorialJoystick tutorCon;

    private bool used;
    private Image[] images;
    private Color[] colors;

    void Start()
    {
        images = animObject.GetComponentsInChildren<Image>();
        colors = new Color[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            colors[i] = images[i].color;
        }
    }

    public void OnPointerDown(PointerEventData ped)
    {
        PointerDown();
    }

    private void PointerDown()
    {
        if (!used)
        {
            animObject.SetActive(false);
            if (type == TutorType.move)
            {
                tutorCon.AfterMove();
            }
            else if (type == TutorType.jump)
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(2);
            }
            used = true;
        }
    }

    private void Update()
    {
        if (images.Length == 0 && !animObject.activeSelf) return;
        for (int i = 0; i < images.Length; i++)
        {
            // Restores colours captured in Start, undoing any tint applied elsewhere.
            if (images[i].color != colors[i])
            {
                images[i].color = colors[i];
            }
        }

        if (Input.touchCount > 0)
        {
            // IsPointerOverGameObject is true over any UI element, not only this one.
            if (Input.GetTouch(0).phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject())
                PointerDown();
        }
    }
}
