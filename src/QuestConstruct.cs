/*
 * Drives one daily quest row: shows the icon, description, progress and coin and soul prizes of
 * currentInfo, plus the claim, claim-more or swap button that fits its state. currentInfo,
 * coinsHandler and soulsHandler are set from outside, and UpdateIndex must run before UpdatePanel
 * so index points at this quest's slot in today's quests. Claim-more and swapping hand their
 * action to a rewarded video as its callback. A slot's swap button is disabled once
 * DailyQuestData's changed flag for that slot is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestConstruct : MonoBehaviour
{
    public Image icon;
    public Text description;

    public GameObject soulsIcon;
    public GameObject coinsIcon;
    public Text coinsPrize;
    public Text soulsPrize;

    public Text totalPts;
    public Text pts;
    public Image progress;

    public Button claimButton;
    public Button claimMoreBut;
    public Button nextQuestBut;

    public GameObject prizes;
    public GameObject lockedPrizes;

    public ParticleSystem claim;

    internal DailyQuestInfo currentInfo;
    internal CoinsHandler coinsHandler;
    internal SoulsHandler soulsHandler;

    private int index;

    private void Awake()
    {
        // All buttons start hidden; UpdatePanel decides which to show.
        claimButton.gameObject.SetActive(false);
        claimMoreBut.gameObject.SetActive(false);
        nextQuestBut.gameObject.SetActive(false);
    }

    public void UpdateIndex()
    {
        // -1 when the quest is not in today's list; slots outside 0 to 2 never count as changed.
        index = DailyQuestData.Instance.todaysQuests.IndexOf(currentInfo.index);
    }

    private void ConstructAchieved()
    {
        SetData();

        prizes.SetActive(true);
        lockedPrizes.SetActive(false);

        // Listeners are cleared first because UpdatePanel rebuilds the row after every action;
        // without this each rebuild would add another handler and one click would pay out several
        // times.
        claimButton.onClick.RemoveAllListeners();
        claimMoreBut.onClick.RemoveAllListeners();

        // The lambdas read currentInfo when clicked, so they use whichever quest the row holds at
        // that moment.
        claimButton.onClick.AddListener(() =>
        {
            ClaimButton(currentInfo.cPrize, currentInfo.sPrize);
        });
        claimMoreBut.onClick.AddListener(() =>
        {
            ClaimMoreButton(currentInfo.cPrize, currentInfo.sPrize);
        });

        if (!currentInfo.IsClaimed())
        {
            claimButton.gameObject.SetActive(true);
        }
        else
        {
            claimButton.gameObject.SetActive(false);
        }
        // Claim-more appears only after the normal claim and until it has been used.
        if (!currentInfo.IsClaimedMore() && currentInfo.IsClaimed())
        {
            claimMoreBut.gameObject.SetActive(true);

        }
        else
        {
            claimMoreBut.gameObject.SetActive(false);
        }
        nextQuestBut.gameObject.SetActive(false);
    }

    private void ConstructNotAchieved()
    {
        SetData();

        prizes.SetActive(true);
        lockedPrizes.SetActive(false);

        claimButton.gameObject.SetActive(false);
        claimMoreBut.gameObject.SetActive(false);

        // The swap button stays visible either way; after a swap it is shown but not interactable.
        if (!IsChanged())
        {
            nextQuestBut.gameObject.SetActive(true);

            nextQuestBut.onClick.RemoveAllListeners();

            nextQuestBut.onClick.AddListener(() =>
            {
                NextQuest();
            });
        }
        else
        {
            nextQuestBut.gameObject.SetActive(true);
            nextQuestBut.interactable = false;
        }
    }

    private void SetData()
    {
        icon.sprite = currentInfo.icon;
        description.text = currentInfo.desc;
        // Progress can exceed the goal: 7 of 5 gives 1.4, which Image clamps to full, while pts
        // shows 5.
        progress.fillAmount = (float)currentInfo.GetCurrentPoints() / (float)currentInfo.points;
        totalPts.text = "/" + currentInfo.points;
        if (currentInfo.points > currentInfo.GetCurrentPoints())
        {
            pts.text = currentInfo.GetCurrentPoints() + "";
        }
        else
        {
            pts.text = currentInfo.points + "";
        }
        // A zero prize hides its icon and leaves its text as it was.
        if(currentInfo.cPrize == 0)
        {
            coinsIcon.SetActive(false);
        }
        else
        {
            coinsIcon.SetActive(true);
            coinsPrize.text = currentInfo.cPrize + "";
        }
        if (currentInfo.sPrize == 0)
        {
            soulsIcon.SetActive(false);
        }
        else
        {
            soulsIcon.SetActive(true);
            soulsPrize.text = currentInfo.sPrize + "";
        }
    }

    private void ClaimButton(int coins, int souls)
    {
        GGManager.Log("QuestConstruct ClaimButton");
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForQuest);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);

        if (claim != null)
        {
            claim.Play();
        }

        // Marking the quest claimed makes the rebuild hide Claim and show Claim-more.
        currentInfo.SetClaimed();
        UpdatePanel();

        AnalyticsModuleManager.instance?.devToDev.LogDailyQuestTaken();
    }

    private void ClaimMoreButton(int coins, int souls)
    {
        if (AudioManager.instance)
        {
            AudioManager.instance.Click();
        }

        // The prize is granted only from the video callback, with fromClaimMore set.
        System.Action func = () =>
        {
            AddPrize(coins, souls, true);
        };

        AdsModel.Instance.ShowVideoForReward(func);
    }

    private void NextQuest()
    {
        if (AudioManager.instance)
        {
            AudioManager.instance.Click();
        }

        System.Action func = () =>
        {
            _NextQuest();
        };

        AdsModel.Instance.ShowVideoForReward(func);
    }

    private void _NextQuest()
    {
        // CycleQuest replaces this slot's quest; the new quest is then found by the ID now stored
        // at index in today's list.
        DailyQuestData.Instance.CycleQuest(currentInfo.index);

        currentInfo = GlobalController.instance.dailyQuest.questList.Find(x => x.index == DailyQuestData.Instance.todaysQuests[index]);
        // Marking the slot as changed disables further swaps for it.
        SetChanged();
        UpdatePanel();
    }

    private void AddPrize(int coins, int souls, bool fromClaimMore = false)
    {
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForQuest);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);

        if (claim != null)
        {
            claim.Play();
        }

        currentInfo.SetClaimedMore();
        UpdatePanel();

        if (fromClaimMore)
        {
            AnalyticsModuleManager.instance?.devToDev.IncrementDPDailyQuests();
        }
    }

    public void UpdatePanel()
    {
        if (!currentInfo.Achieved())
        {
            ConstructNotAchieved();
        }
        else
        {
            ConstructAchieved();
        }
    }

    private bool IsChanged()
    {
        // Only slots 0, 1 and 2 have flags.
        if(index == 0)
        {
            return DailyQuestData.Instance.changed0;
        }
        else if(index == 1)
        {
            return DailyQuestData.Instance.changed1;
        }
        else if(index == 2)
        {
            return DailyQuestData.Instance.changed2;
        }
        return false;
    }

    private void SetChanged()
    {
        if (index == 0)
        {
            DailyQuestData.Instance.changed0 = true;
        }
        else if (index == 1)
        {
            DailyQuestData.Instance.changed1 = true;
        }
        else if (index == 2)
        {
            DailyQuestData.Instance.changed2 = true;
        }
        // Persists the flag through DailyQuestData's save right after setting it.
        DailyQuestData.Instance.SaveToDefaultPath();
    }
}
