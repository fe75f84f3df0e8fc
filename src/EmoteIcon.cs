/*
 * Grows its object from zero to full scale over animTime seconds when enabled, holds it for
 * emoteLiveTime, shrinks it back, then deactivates the object and disables itself. Meanwhile
 * Update keeps it at player's position plus offset.
 */
using UnityEngine;
using System.Collections;

public class EmoteIcon : MonoBehaviour {

    internal Transform player;
    internal Vector2 offset;

    public float animTime;
    public float emoteLiveTime;

    private void OnEnable()
    {
        StartCoroutine(Scale());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // Reset to zero so the next enable grows from nothing, even if the animation was cut off.
        transform.localScale = Vector3.zero;
    }

    IEnumerator Scale()
    {
        float percent = 0;
        while (percent < 1)
        {
            percent += Time.deltaTime / animTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, percent);
            yield return null;
        }

        yield return new WaitForSeconds(emoteLiveTime);
        percent = 0;
        while(percent < 1)
        {
            percent += Time.deltaTime / animTime;
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, percent);
            yield return null;
        }
        gameObject.SetActive(false);
        this.enabled = false;
    }

    void Update()
    {
        if (player != null)
        {
            transform.position = (Vector3)((Vector2)player.position + offset);
        }
    }
}
