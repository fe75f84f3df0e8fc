/*
 * Each time this pooled decal is enabled it picks a random sprite and a random z rotation, then
 * waits delay seconds and fades its alpha to zero over fadeTime seconds. Disabling stops the fade.
 */
using System.Collections;
using UnityEngine;

public class BulletHole : MonoBehaviour
{
    SpriteRenderer rend;
    public Sprite[] spr;
    public float delay;
    public float fadeTime;

    Color startColor;

    private void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
        startColor = rend.color;
    }

    private void OnEnable()
    {
        // spr needs at least one sprite. The integer Random.Range excludes its upper bound, so
        // every index it returns is valid.
        rend.sprite = spr[Random.Range(0, spr.Length)];
        // The colour is restored because a previous fade left the alpha lowered.
        rend.color = startColor;
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        StartCoroutine(HoleLife());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator HoleLife()
    {
        yield return new WaitForSeconds(delay);

        float percent = 0;
        while (percent < 1)
        {
            // percent gains each frame's share of fadeTime. With fadeTime 2 and 0.02 s frames it
            // adds 0.01 per frame, and a start alpha of 1 reaches 0 as the loop ends.
            percent += Time.deltaTime / fadeTime;
            rend.color = new Color(startColor.r, startColor.g, startColor.b, startColor.a - percent);
            yield return null;
        }
    }
}
