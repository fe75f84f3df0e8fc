/*
 * Shows an achievement's name in one Text and puts the same sprite into every Image in images.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementIcon : MonoBehaviour
{
    public Image[] images;

    public Text text;

    public void SetImage(Sprite sprite, string name)
    {
        text.text = name;
        foreach(Image img in images)
        {
            img.sprite = sprite;
        }
    }

}
