/*
 * Checks the roulette against its wait. It shows the button and returns true once the minutes have
 * passed; otherwise it starts the inherited countdown and hides the button.
 */
using SOLID.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily
{
    class RouletteChecker : SOLID.Managers.TimeManager
    {
        internal bool IsRouletteReady(Button button, ulong lastGiftTime, float minutes)
        {
            if (checker.IsReady(lastGiftTime, minutes))
            {
                button.gameObject.SetActive(true);
                return true;
            }
            else
            {
                SetTimer(lastGiftTime, minutes);
                button.gameObject.SetActive(false);

                return false;
            }
        }
    }
}
