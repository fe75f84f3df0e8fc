/*
 * Runs the joystick tutorial in stages: at start only the move controls show; AfterMove, called
 * from TutorJoystDisable, reveals the jump button after firstDelay, and AfterJump, called from
 * TutorJoystEnable, reveals the fire joystick after secondDelay. It also sets the jump and fire
 * hint texts and replaces the "HOLD & MOVE" label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialJoystick : MonoBehaviour
{
    public float firstDelay;
    public float secondDelay;

    public GameObject fireAnim;
    public Text fireText;
    public GameObject jumpAnim;
    public Text jumpText;
    public GameObject moveAnim;
    public Image[] moveJoyst;
    public Image[] fireJoyst;
    public Image[] jumpBut;

    void Start()
    {
        if (AnalyticsModuleManager.instance != null)
            AnalyticsModuleManager.instance.devToDev.LogTutorialStep(-1);
        EnableImages(fireJoyst, false);
        EnableImages(jumpBut, false);
        jumpAnim.SetActive(false);
        fireAnim.SetActive(false);
        jumpText.enabled = false;
        fireText.enabled = false;
        jumpText.text = "跳";
        fireText.text = "控制和移动";

        // Scans active GameObjects, including their inactive Text children.
        foreach (var obj in GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[])
        {
            var txts = obj.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < txts.Length; i++)
            {
                if (txts[i].text == "HOLD & MOVE")
                {
                    txts[i].text = "控制和移动";
                }
            }
        }
    }

    private void EnableImages(Image[] images, bool b)
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].enabled = b;
        }
    }

    public void AfterMove()
    {
        if (AnalyticsModuleManager.instance != null)
            AnalyticsModuleManager.instance.devToDev.LogTutorialStep(1);
        // Invoke resolves the method by its string name, so renaming _AfterMove or _AfterJump
        // silently stops that stage.
        Invoke("_AfterMove", firstDelay);
    }

    private void _AfterMove()
    {
        EnableImages(jumpBut, true);
        jumpAnim.SetActive(true);
        jumpText.enabled = true;
    }


    public void AfterJump()
    {
        // Unlike AfterMove, this logs no tutorial step.
        Invoke("_AfterJump", secondDelay);
    }

    private void _AfterJump()
    {
        EnableImages(fireJoyst, true);
        fireAnim.SetActive(true);
        fireText.enabled = true;
    }

}
