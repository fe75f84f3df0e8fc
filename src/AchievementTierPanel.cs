/*
 * Serializable set of UI references for one achievement tier; its two methods switch which claim
 * control is shown, and each call leaves one of the two visible.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct AchievementTierPanel
{
    public Image tierIcon;
    public Text coinPrize;
    public Text soulsPrize;
    public Image progress;
    public Text totalPts;
    public Text pts;
    public Button claimButton;
    public Button claimMoreBut;
    public Image disabledBlock;

    internal void SetClaimGO()
    {
        // The parent object is toggled, so anything grouped with the claim-more button hides and
        // shows with it.
        claimMoreBut.transform.parent.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(true);
    }
    internal void SetClaimMoreGO()
    {
        claimMoreBut.transform.parent.gameObject.SetActive(true);
        claimButton.gameObject.SetActive(false);
    }
}
