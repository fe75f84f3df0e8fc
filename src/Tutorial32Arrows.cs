/*
 * Swaps the scroll and buy arrows for an exit arrow on ChangeArrows; DisableExit hides the exit
 * arrow and sets finished, after which both calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial32Arrows : MonoBehaviour
{
    public GameObject scrollArrow;
    public GameObject buyArrows;
    public GameObject exitArrow;

    private bool finished;

    private void Start()
    {
        exitArrow.SetActive(false);
    }

    internal void ChangeArrows()
    {
        if (finished)
            return;
        buyArrows.SetActive(false);
        scrollArrow.SetActive(false);
        exitArrow.SetActive(true);
    }

    internal void DisableExit()
    {
        if (finished)
            return;
        exitArrow.SetActive(false);
        finished = true;
    }
}
