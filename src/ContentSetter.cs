/*
 * Each frame, copies the target RectTransform's width (sizeDelta.x) onto this object's own
 * RectTransform and leaves the height alone. It only writes when the two widths differ.
 */
using UnityEngine;

public class ContentSetter : MonoBehaviour
{
    public RectTransform targetRect;

    private RectTransform thisRect;


    // Use this for initialization
    void Start ()
    {
        thisRect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (thisRect.sizeDelta.x != targetRect.sizeDelta.x )
        {
            Vector2 newVector2 = thisRect.sizeDelta;
            newVector2.x = targetRect.sizeDelta.x;
            thisRect.sizeDelta = newVector2;
        }
    }
}
