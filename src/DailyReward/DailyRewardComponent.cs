/*
 * Runs the daily reward panel: it gives each gift an icon, decides whether today's gift can be
 * claimed, and pays it out at the normal amount, doubled, or through a rewarded video.
 * SetupRewards starts a coroutine that assigns icons one frame at a time, resets the customizer,
 * then calls SetupPanelsAndButtons, which either opens the claim through ActivateButton or shows
 * the last claimed day. The claim buttons lead to GetGift or, after a video, to DoubleGift. Both
 * move the highlight to the next day with wraparound, credit the player through GetReward, and
 * rewire the ads button to claim another gift. A PlayerPrefs flag shared by GetReward and
 * ActivateButton guards offline claims for each local calendar day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI;
using System;
using Ragdoll.Menu;
using CustomMenu;

namespace DailyReward
{
    /// <summary>
    /// Extends TimeDailyManager, whose transitions, data, gameSettingsMenu and Click members are
    /// used here for the readiness check, the next gift index, the no-internet screen, and the
    /// Click(true) call made on each claim.
    /// </summary>
    class DailyRewardComponent : TimeDailyManager
    {
        /// <summary>
        /// These are the claim button, the doubled-claim-by-video button, and the
        /// next-gift-by-video button; their code listeners are cleared and re-added each time they
        /// are wired, so handlers do not stack.
        /// </summary>
        [SerializeField] internal Button button, doubleButton, adsButton;

        [SerializeField] internal Button bonusBtn;

        /// <summary>
        /// One gift per day in order; an index into this list is also the day cell index given to
        /// the customizer, and claiming the last entry wraps to index 0.
        /// </summary>
        [SerializeField]
        internal List<DailyRewardAsset> gifts = new List<DailyRewardAsset>();
        [SerializeField] List<Avatar> avatars = new List<Avatar>();
        /// <summary>
        /// Icon bands per reward type; SetupGifts uses the first entry whose type matches the gift.
        /// </summary>
        [SerializeField] List<RewardSkin> rewardSkins = new List<RewardSkin>();
        [SerializeField] BackgroundChecker backgroundChecker = new BackgroundChecker();

        [SerializeField]
        internal Customizer customizer;

        [SerializeField] internal GameObject bonusButtonGameObject;
        [SerializeField] CoinsHandler coinReciever;

        /// <summary>
        /// Editor callback: if no coin handler is set, it fills in the first CoinsHandler found in
        /// the open scene, because GetReward credits coins through it.
        /// </summary>
        private void OnValidate()
        {
            if (coinReciever == null)
            {
                coinReciever = GameObject.FindObjectOfType<CoinsHandler>();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            GGManager.Log("DailyRewardComponent Awake");
        }

        /// <summary>
        /// Assigns the icons one gift per frame, then resets every day cell and lays out the panel
        /// and buttons for the given server time.
        /// </summary>
        System.Collections.IEnumerator SetupGifts(DateTime serverTime)
        {
            foreach (var gift in gifts)
            {
                if (gift.GetDailyRewardType() == DailyRewardType.Skin)
                {
                    gift.SetSkinReward(avatars);
                }
                else if (gift.GetDailyRewardType() == DailyRewardType.Coins)
                {
                    // rewardSkins needs an entry of this type; List.Find returns null when nothing
                    // matches, and the threshold reads below would then throw.
                    RewardSkin reward = rewardSkins.Find((a) =>
                    {
                        return a.dailyRewardType == gift.GetDailyRewardType();
                    });

                    // The bands are tried in order and the first match wins. With slightlyMax 100,
                    // normallyMin 101, normallyMax 500 and manyMin 501, amounts of 50, 300 and 800
                    // get slightly, normally and many. An amount that falls in no band keeps its
                    // current icon.
                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= reward.slightlyMax)
                    {
                        gift.icon = reward.slightly;
                    }
                    else if (gift.GetAmount() >= reward.normallyMin && gift.GetAmount() <= reward.normallyMax)
                    {
                        gift.icon = reward.normally;
                    }
                    else if (gift.GetAmount() >= reward.manyMin)
                    {
                        gift.icon = reward.many;
                    }
                }
                else if (gift.GetDailyRewardType() == DailyRewardType.Souls)
                {
                    // Souls use the same banding, with the thresholds of the Souls entry.
                    RewardSkin reward = rewardSkins.Find((a) =>
                    {
                        return a.dailyRewardType == gift.GetDailyRewardType();
                    });

                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= reward.slightlyMax)
                    {
                        gift.icon = reward.slightly;
                    }
                    else if (gift.GetAmount() >= reward.normallyMin && gift.GetAmount() <= reward.normallyMax)
                    {
                        gift.icon = reward.normally;
                    }
                    else if (gift.GetAmount() >= reward.manyMin)
                    {
                        gift.icon = reward.many;
                    }
                }
                else if (gift.GetDailyRewardType() == DailyRewardType.Energy)
                {
                    RewardSkin reward = rewardSkins.Find((a) =>
                    {
                        return a.dailyRewardType == gift.GetDailyRewardType();
                    });

                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= reward.slightlyMax)
                    {
                        gift.icon = reward.slightly;
                    }
                    else if (gift.GetAmount() >= reward.normallyMin && gift.GetAmount() <= reward.normallyMax)
                    {
                        gift.icon = reward.normally;
                    }
                    else if (gift.GetAmount() >= reward.manyMin)
                    {
                        gift.icon = reward.many;
                    }
                }

                // Waits one frame between gifts, so setting up N gifts takes at least N frames.
                yield return new WaitForEndOfFrame();
            }

            yield return null;
            // Every cell is reset before SetupPanelsAndButtons marks the selected or claimed days;
            // the reverse order would wipe those marks.
            customizer.CustomizeAllToNormal();
            SetupPanelsAndButtons(serverTime);
        }

        void SetupPanelsAndButtons(DateTime serverTime)
        {
            // Ready means the reset timer has run out at the server time, so the stored next gift
            // can be claimed.
            if (transitions.isDailyReady(serverTime.Ticks, transitions.ResetTimerAsset))
            {
                ActivateButton(data.nextGiftID);
            }
            else
            {
                DisableButton();

                int nextGiftId = data.nextGiftID;
                // When nextGiftID lies strictly between 1 and the last index, the day before it is
                // shown as claimed; otherwise day 0 is. With 7 gifts, nextGiftID 3 marks day 2,
                // while 1 or 6 mark day 0.
                if (nextGiftId < gifts.Count - 1 && nextGiftId > 1)
                {
                    customizer.CustomizeSelectedClaimedDay(nextGiftId - 1, gifts[nextGiftId - 1].icon, gifts[nextGiftId - 1].GetDailyRewardType());
                }
                else
                {
                    customizer.CustomizeSelectedClaimedDay(0, gifts[0].icon, gifts[0].GetDailyRewardType());
                }
            }

            // Runs on both branches, after the single selected or claimed day has been set.
            customizer.CustomizeAllToNormalClaimed();
        }

        void GetGift(int id, bool useCustomizer = true)
        {
            //Это когда без интернета
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Offline claims are blocked only once CustomMenu is 5 or more; below that, the
                // gift is granted without a connection.
                gameSettingsMenu.OpenNoInternet();
                return;
            }

            DailyRewardAsset reward = gifts[id];
            int newId = id;
            // The next index wraps: with 7 gifts, claiming 6 selects 0 and claiming 2 selects 3.
            if (id < gifts.Count - 1)
            {
                newId = id + 1;
            }
            else
            {
                newId = 0;
            }
            customizer.CustomizeNormalClaimedDay(id, reward.icon, reward.GetDailyRewardType());

            customizer.CustimizeSelectedDay(newId, gifts[newId].icon, gifts[newId].GetAmount(), gifts[newId].GetDailyRewardType());

            Click(true);
            DisableButton();


            // CustomMenu 0 is the tutorial pass. It logs tutorial step 12 and drives the custom
            // menu, and a CustomMenuManager must be in the scene because the lookup result is used
            // without a null check.
            if (PlayerGlobalSettings.Instance.CustomMenu == 0)
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(12);
                CustomMenuManager menuManager = FindObjectOfType<CustomMenuManager>();
                menuManager.Claim();
                FindObjectOfType<Ragdoll.Menu.Menu>()?.EveryBonusBack();
                menuManager.Turn(true);
                menuManager.TurnClaim(true, false);
            }
            DailyQuestData.Instance?.AddStatistic(DailyStatName.takeDailyReward, 1);
            // Paying the reward also sets the gotReward flag that ActivateButton reads when
            // offline.
            GetReward(reward);
            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);


            // After a claim only the ads button remains; each press plays a video and then claims
            // the next gift.
            adsButton.gameObject.SetActive(true);
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(() =>
            {
                GetNextGiftForVidio();
            });

        }



        /// <summary>
        /// Ad-completion callback that claims whatever data.nextGiftID holds at that moment.
        /// GetGift re-arms the ads button, so claims can be chained by video. A Menu must exist in
        /// the scene.
        /// </summary>
        void CallbackNext()
        {
            GetGift(data.nextGiftID, false);
            FindObjectOfType<Ragdoll.Menu.Menu>().EveryBonusBack();
            AnalyticsModuleManager.instance?.devToDev.IncrementDailyReward();
        }

        void GetNextGiftForVidio()
        {
            AdsModel.Instance?.ShowVideoForReward(CallbackNext);
        }

        void CallbackDouble()
        {
            DoubleGift(data.nextGiftID);
        }

        /// <summary>
        /// Unlike GetGift, this blocks when there is no connection, whatever the CustomMenu value.
        /// </summary>
        void GetDoubleGiftForVideo()
        {
            //Это когда без интернета
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameSettingsMenu.OpenNoInternet();
                return;
            }
            AdsModel.Instance?.ShowVideoForReward(CallbackDouble);
        }

        /// <summary>
        /// Same flow as GetGift, but it pays the doubled amount and skips the internet check, the
        /// tutorial hooks and the daily statistic.
        /// </summary>
        void DoubleGift(int id)
        {
            DailyRewardAsset reward = gifts[id];

            int newId = id;
            if (id < gifts.Count - 1)
            {
                newId = id + 1;
            }
            else
            {
                newId = 0;
            }
            customizer.CustomizeNormalClaimedDay(id, reward.icon, reward.GetDailyRewardType());

            customizer.CustimizeSelectedDay(newId, gifts[newId].icon, gifts[newId].GetAmount(), gifts[newId].GetDailyRewardType());

            Click(true);
            DisableButton();
            GetReward(reward, true);
            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);

            adsButton.gameObject.SetActive(true);
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(() =>
            {
                GetNextGiftForVidio();
            });
        }

        /// <summary>
        /// Credits one gift by its type, using GetDouble instead of GetAmount when DoubleReward is
        /// set.
        /// </summary>
        void GetReward(DailyRewardAsset gift, bool DoubleReward = false)
        {
            GGManager.Log("DailyRewardComponent GetReward:" + DoubleReward.ToString());
            DailyRewardType type = gift.GetDailyRewardType();

            // Marks today's reward as taken and saves at once, so ActivateButton's offline check
            // still sees it after a restart.
            PlayerPrefs.SetInt("gotReward", 1);
            PlayerPrefs.Save();


            if (type == DailyRewardType.Coins)
            {
                if (DoubleReward == false)
                {
                    coinReciever.AddCoinsAnimation(gift.GetAmount(), true);
                }
                else
                {
                    coinReciever.AddCoinsAnimation(gift.GetDouble(), true);
                }
            }
            else if (type == DailyRewardType.Souls)
            {
                // Souls animate through a SoulsHandler when one is in the scene; otherwise they
                // are added straight to the settings, which are then saved.
                SoulsHandler soulsHandler = GameObject.FindObjectOfType<SoulsHandler>();
                if (DoubleReward == false)
                {
                    if (soulsHandler != null)
                    {
                        soulsHandler.AddSoulsAnimation(gift.GetAmount(), true);
                    }
                    else
                    {
                        PlayerGlobalSettings.Instance.Souls += gift.GetAmount();
                        PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    }
                }
                else
                {
                    if (soulsHandler != null)
                    {
                        soulsHandler.AddSoulsAnimation(gift.GetDouble(), true);
                    }
                    else
                    {
                        PlayerGlobalSettings.Instance.Souls += gift.GetDouble();
                        PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    }
                }
            }
            else if (type == DailyRewardType.Energy)
            {
                if (DoubleReward == false)
                {
                    // An EnergyHandler must exist in the scene, because the lookup result is used
                    // without a null check.
                    GameObject.FindObjectOfType<EnergyHandler>().AddEnergyRouletteAndDaily(gift.GetAmount());
                }
                else
                {
                    GameObject.FindObjectOfType<EnergyHandler>().AddEnergyRouletteAndDaily(gift.GetDouble());
                }
            }
            else if (type == DailyRewardType.Skin)
            {
                // Both branches unlock and save the skin the same way, so doubling gives nothing
                // extra; ActivateButton hides the double button for skin gifts.
                if (DoubleReward == false)
                {
                    gift.skinPrize.isUnlocked = true;
                    LoadManager.SaveCharacterData(gift.skinPrize);
                }
                else
                {
                    gift.skinPrize.isUnlocked = true;
                    LoadManager.SaveCharacterData(gift.skinPrize);
                }

            }
        }

        /// <summary>
        /// Entry point. The component's object must be active, because Unity cannot start a
        /// coroutine on an inactive GameObject.
        /// </summary>
        internal void SetupRewards(DateTime serverTime)
        {

            StartCoroutine(SetupGifts(serverTime));


        }

        /// <summary>
        /// Opens the claim for giftId. When the login has not succeeded, local PlayerPrefs take the
        /// place of the server schedule; they may replace giftId or return before anything is
        /// opened.
        /// </summary>
        internal void ActivateButton(int giftId)
        {
            if (!GGManager.isLoginSuccess) {
                // The key is the local date written as year, two-digit month and two-digit day,
                // giving one key per calendar day.
                string tempTime = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");
                if (!PlayerPrefs.HasKey(tempTime))
                {
                    Debug.Log("riko保存的日期是：" + tempTime);
                    // The first visit of a day advances muchDay through 1 to 15, where 15 becomes
                    // 16 and wraps to 1. giftId then becomes muchDay minus 1, so offline play
                    // indexes gifts 0 to 14 and needs at least 15 entries.
                    PlayerPrefs.SetInt("muchDay", PlayerPrefs.GetInt("muchDay") + 1);
                    if (PlayerPrefs.GetInt("muchDay") == 16)
                    {
                        PlayerPrefs.SetInt("muchDay", 1);
                    }
                    PlayerPrefs.SetInt("gotReward", 0);
                    PlayerPrefs.SetString(tempTime, "true");
                    giftId = PlayerPrefs.GetInt("muchDay")-1;
                    PlayerPrefs.Save();
                } else
                {
                    // The day has already been seen. If the reward was taken, the method returns
                    // and leaves the button as it is, except during the tutorial, which clears the
                    // flag and lets the claim open again. Otherwise the caller's giftId is kept.
                    if(PlayerPrefs.GetInt("gotReward") == 1)
                    {
                        Debug.Log("riko今天是第几天："+ PlayerPrefs.GetInt("muchDay") + "是否是引导页面"+ GGManager.isTutorial + "已经获得了奖励要退出了");
                        if (GGManager.isTutorial)
                        {
                            PlayerPrefs.SetInt("gotReward", 0);
                        } else
                        {
                            return;
                        }
                    }
                }
            }

            Debug.Log("riko--DailyRewardComponent--ActivateButton:" + giftId );
            bonusButtonGameObject.SetActive(true);
            button.onClick.RemoveAllListeners();
            // The lambda captures giftId, including any offline replacement made above.
            button.onClick.AddListener(() =>
            {
                GetGift(giftId);
            });

            doubleButton.onClick.RemoveAllListeners();
            doubleButton.onClick.AddListener(() =>
            {
                GetDoubleGiftForVideo();

            });

            // Skin gifts cannot be doubled, so the double button is hidden for them.
            if (gifts[giftId].GetDailyRewardType() == DailyRewardType.Skin)
            {
                doubleButton.gameObject.SetActive(false);
            }

            customizer.CustimizeSelectedDay(giftId, gifts[giftId].icon, gifts[giftId].GetAmount(), gifts[giftId].GetDailyRewardType());
            // Day 0 has no earlier cell to mark as claimed.
            if (giftId > 0)
            {
                customizer.CustomizeNormalClaimedDay(giftId - 1, gifts[giftId - 1].icon, gifts[giftId - 1].GetDailyRewardType());
            }

            FindObjectOfType<Ragdoll.Menu.Menu>().ActivateBonusButtonOnReady();
            transitions.EndCheckingForRoulette();
        }

        void DisableButton()
        {
            bonusButtonGameObject.SetActive(false);
        }

        /// <summary>
        /// Calls the base class OnDestroy code directly, which does not destroy this object, then
        /// hides the bonus button.
        /// </summary>
        internal void DisableButtonAndEndChecking()
        {
            base.OnDestroy();
            DisableButton();
        }
    }
}
