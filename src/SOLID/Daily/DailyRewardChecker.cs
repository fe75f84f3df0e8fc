/*
 * Checks the daily reward against its wait. It shows the button and returns true once the minutes
 * have passed; otherwise it starts the inherited countdown and hides the button.
 */
using SOLID.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily
{
    // Проверяет соответствует ли данное значение требуемому времени.
    class DailyRewardChecker : SOLID.Managers.TimeManager
    {
        internal bool IsDailyRewardReady(Button button, ulong lastGiftTime, float minutes)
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
