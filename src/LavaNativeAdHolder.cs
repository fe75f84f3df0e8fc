/*
 * Adds a promo button component to each object in buttons, then shows this object's Image once any
 * button reports isLoaded within timeOut seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LavaNativeAdHolder : MonoBehaviour
{
    public bool download = true;
    public GameObject[] buttons;
    public float timeOut;
    Image holder;

    void Start()
    {
        holder = GetComponent<Image>();

        if (holder != null)
        {
            holder.color = Color.clear;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            // The fields are set right after AddComponent, before the added component's Start
            // reads them.
            buttons[i].AddComponent<LavaNativeAdButtonCustomization>();
            buttons[i].GetComponent<LavaNativeAdButtonCustomization>().index = i;
            buttons[i].GetComponent<LavaNativeAdButtonCustomization>().download = download;
        }

        StartCoroutine("CheckIfLoaded");
    }

    /// <summary>
    /// Adds Time.deltaTime each frame until timeOut is reached, so a timeOut of 0 leaves the holder
    /// clear. The coroutine is stopped by name because it was started by name.
    /// </summary>
    IEnumerator CheckIfLoaded()
    {
        float time = 0;
        while (time < timeOut)
        {
            time += Time.deltaTime;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].GetComponent<LavaNativeAdButtonCustomization>().isLoaded)
                {
                    if (holder != null)
                    {
                        holder.color = Color.white;
                    }

                    StopCoroutine("CheckIfLoaded");
                }
            }
            yield return null;
        }
    }
}
