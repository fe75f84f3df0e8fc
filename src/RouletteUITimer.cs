/*
 * The holder of the roulette's countdown in the menu; RewardsBehaviours shows and hides its image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteUITimer : MonoBehaviour
{
    public Image img;
}
