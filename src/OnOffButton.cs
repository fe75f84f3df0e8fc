/*
 * Shows whether a body-layer collider is touching this trigger, swapping between two sprites and
 * exposing the state through isOn, which turrets and waypoint movers read. Entering and staying
 * both press the button and raise ButtonPressed. Leaving starts a short delayed release, and a new
 * press cancels it by stopping all coroutines, so brief gaps in contact don't make the button
 * flicker.
 */
using System.Collections;
using UnityEngine;

public class OnOffButton : MonoBehaviour
{
    public Sprite onSprite;
    public Sprite offSprite;
    SpriteRenderer rend;
    internal bool isOn;

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public event System.Action ButtonPressed = () => { };

    private void Start()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The OR leaves the mask unchanged only when the collider's layer bit is already in it.
        // For example, mask 0b1010 with layer 3 gives 0b1010 | 0b1000 = 0b1010, so the collider
        // counts as a body.
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
        {
            ButtonPressed();
            StopAllCoroutines(); //Añadido por si kiere entrar y salir del trigger y vuelven a bajar.
            isOn = true;
            if (rend.sprite != onSprite)
            {
                rend.sprite = onSprite;
            }
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        // Running the enter logic on every physics step keeps the button on while a body stays
        // inside, raises ButtonPressed each step, and cancels any pending release.
        OnTriggerEnter2D(other);
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
        {
            StopAllCoroutines();
            StartCoroutine(SetOff());
        }
    }

    /// <summary>
    /// Waits 0.1 s before releasing, and isOn is cleared only if the sprite was not already
    /// offSprite.
    /// </summary>
    IEnumerator SetOff()
    {
        yield return new WaitForSeconds(0.1f);
        if (rend.sprite != offSprite)
        {
            rend.sprite = offSprite;
            isOn = false;
        }
    }
}
