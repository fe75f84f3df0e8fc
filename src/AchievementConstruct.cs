/*
 * Drives one achievement's panel, which has three tier sub-panels, from the AchievementInfo held
 * in currentInfo. UpdatePanel is the entry point. It fills the name, description, sprites, prizes
 * and progress bars, updates the got flags from currentPoints, rewires each tier's claim buttons
 * and caches the fraction that GetPercent returns. A claim click pays coins and souls, marks the
 * tier claimed in currentInfo and in PlayerPrefs, and opens a watch-video option. The video
 * callback pays the same prize again and rebuilds the panel. currentInfo, coinsHandler and
 * soulsHandler must be assigned before UpdatePanel runs or any button is clicked.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class AchievementConstruct : MonoBehaviour
{
    /// <summary>
    /// The three tier sub-panels. SetClaimButton and AddPrize find out which tier was clicked by
    /// comparing the panel they are given with these fields through Equals.
    /// </summary>
    public AchievementTierPanel tier1;

    public AchievementTierPanel tier2;

    public AchievementTierPanel tier3;

    public Image icon;

    public Text achName;

    public Text description;

    public ParticleSystem claim;

    /// <summary>
    /// Holds the achievement on display. Every method reads it and several write its got, claimed
    /// and more flags, so it must be set before UpdatePanel.
    /// </summary>
    internal AchievementInfo currentInfo;

    /// <summary>
    /// Receive the coin and soul payouts on a claim and on a bonus; both must be assigned before
    /// any claim button is clicked.
    /// </summary>
    internal CoinsHandler coinsHandler;

    internal SoulsHandler soulsHandler;

    /// <summary>
    /// Progress fraction cached by SetPercent and returned by GetPercent; it stays 0 until
    /// UpdatePanel has run.
    /// </summary>
    float percent;
    /// <summary>
    /// The main icon depends on claim state, but each tier icon always shows its own tier sprite,
    /// whether that tier is reached or not.
    /// </summary>
    void SetImages()
    {
        SetMainImage();
        tier1.tierIcon.sprite = currentInfo.tier1Image;
        tier2.tierIcon.sprite = currentInfo.tier2Image;
        tier3.tierIcon.sprite = currentInfo.tier3Image;

    }

    //设置主要图片
    void SetMainImage()
    {
        // Picks the sprite of the highest claimed tier. For example, t1 and t2 claimed but not t3
        // gives tier2Image, and nothing claimed gives lockedImage.
        if (currentInfo.t1claimed == false)
        {
            icon.sprite = currentInfo.lockedImage;
        }
        else if (currentInfo.t1claimed == true && currentInfo.t2claimed == false)
        {
            icon.sprite = currentInfo.tier1Image;
        }
        else if (currentInfo.t2claimed == true && currentInfo.t3claimed == false)
        {
            icon.sprite = currentInfo.tier2Image;
        }
        else if (currentInfo.t3claimed == true)
        {
            icon.sprite = currentInfo.tier3Image;
        }
    }
    /// <summary>
    /// Covers tiers 2 and 3 with a block while their got flag is false. Inside UpdatePanel this
    /// reads the flags before SetProgress updates them.
    /// </summary>
    void SetDisabled()
    {
        //Tier1总是可用的
        tier1.disabledBlock.enabled = false;
        if (currentInfo.t2got == false)
        {
            tier2.disabledBlock.enabled = true;
        }
        else
        {
            tier2.disabledBlock.enabled = false;
        }
        if (currentInfo.t3got == false)
        {
            tier3.disabledBlock .enabled = true;
        }
        else
        {
            tier3.disabledBlock .enabled = false;
        }
    }
    void SetPrizes()
    {
        tier1.coinPrize.text = currentInfo.t1coins.ToString();
        tier2.coinPrize.text = currentInfo.t2coins.ToString();
        tier3.coinPrize.text = currentInfo.t3coins.ToString();
        tier1.soulsPrize.text = currentInfo.t1souls.ToString();
        tier2.soulsPrize.text = currentInfo.t2souls.ToString();
        tier3.soulsPrize.text = currentInfo.t3souls.ToString();
    }

    void SetProgress()
    {
        // Tier 1 counts from zero to t1Pts, and its label is capped once currentPoints passes
        // t1Pts: 18 points against 10 shows 10/10. Exactly t1Pts takes the else branch and also
        // fills the bar to 1.
        if (currentInfo.currentPoints > currentInfo.t1Pts)
        {
            tier1.totalPts.text = (currentInfo.t1Pts).ToString() + "/" + currentInfo.t1Pts.ToString();
            tier1.progress.fillAmount = 1;
        }
        else
        {
            tier1.totalPts.text = currentInfo.currentPoints.ToString() + "/" + (currentInfo.t1Pts).ToString();
            tier1.progress.fillAmount = ((float)currentInfo.currentPoints) / ((float)(currentInfo.t1Pts));
        }

        // A full bar sets t1got; nothing here ever clears it, so a reached tier 1 stays reached.
        if (tier1.progress.fillAmount == 1 && !currentInfo.t1got)
        {
            currentInfo.t1got = true;
            
        }

        // Tiers 2 and 3 count only the points past the previous threshold, clamped to the range 0
        // to the span. With t1Pts 10, t2Pts 25, t3Pts 50 and 18 points, tier 2 shows 8/15 with a
        // fill of about 0.53, and tier 3 gets -2, clamped to 0, so it shows 0/25.
        float totalpt = currentInfo.t2Pts - currentInfo.t1Pts;
        float currentpt = currentInfo.currentPoints - currentInfo.t1Pts;
        if (currentpt < 0)
        {
            currentpt = 0;
        }

        if (currentpt > totalpt)
        {
            currentpt = totalpt;
        }

        // While a span is not full, that tier's got flag is cleared; this method never sets t2got
        // or t3got to true.
        if (currentpt < totalpt)
        {
            if (currentInfo.t2got == true)
            {
                currentInfo.t2got = false;
            }
        }

        tier2.totalPts.text = (currentpt).ToString() + "/" + (totalpt).ToString();
        tier2.progress.fillAmount = currentpt / totalpt;

        totalpt = currentInfo.t3Pts - currentInfo.t2Pts;
        currentpt = currentInfo.currentPoints - currentInfo.t2Pts;
        if (currentpt < 0)
        {
            currentpt = 0;
        }

        if (currentpt > totalpt)
        {
            currentpt = totalpt;
        }

        if (currentpt < totalpt)
        {
            if (currentInfo.t3got == true)
            {
                currentInfo.t3got = false;
            }
        }

        tier3.totalPts.text = (currentpt).ToString() + "/" + (totalpt).ToString();
        tier3.progress.fillAmount = currentpt / totalpt;
    }

    /// <summary>
    /// Rebuilds tier 1's listeners and button state on each UpdatePanel. The listeners are removed
    /// first so that repeated refreshes do not stack handlers and pay out several times per click.
    /// The lambdas read currentInfo at click time, not when they are added.
    /// </summary>
    void SetTier1Buttons()
    {
        tier1.claimButton.onClick.RemoveAllListeners();
        tier1.claimMoreBut.onClick.RemoveAllListeners();
        tier1.claimMoreBut.onClick.AddListener(()=> 
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier1Buttons--claimMoreBut:"+currentInfo.index);
            SetClaimMore(tier1, currentInfo.t1coins, currentInfo.t1souls);
        });
        tier1.claimButton.onClick.AddListener(() =>
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier1Buttons--claimButton:" + currentInfo.index+"当前点："+currentInfo.currentPoints);
            SetClaimButton(tier1, currentInfo.t1coins, currentInfo.t1souls);
        });
        // Resets the tier to its claim layout; the branches below may then switch it to the
        // claim-more layout.
        tier1.SetClaimGO();
        Debug.Log("lordetec--AchievementConstruct--SetTier1Buttons下标:"+currentInfo.index+"当前点："+currentInfo.currentPoints+"总数："+currentInfo.t1Pts+ "是否可以获得：" + currentInfo.t1got+ "是否已经点击：" + currentInfo.t1claimed);
        if (currentInfo.t1got == false)
        {
            tier1.claimButton.interactable = false;
        }
        else //tier1 unlocked
        {
            // When logged in, a claim with no PlayerPrefs key on this device counts as unclaimed.
            // The key is the one SetClaimButton writes: t1claimed followed by the index.
            if (GGManager.isLoginSuccess)
            {
                if (!PlayerPrefs.HasKey("t1claimed" + currentInfo.index))
                {
                    currentInfo.t1claimed = false;
                }
            }

            if (currentInfo.t1claimed == false)
            {
                tier1.claimButton.interactable = true;
            }
            else
            {
                tier1.claimButton.interactable = false;
                // The video bonus area appears only after a claim, and only until AddPrize clears
                // t1more.
                if (currentInfo.t1more == true)
                {
                    //看视频领取更多区域
                    tier1.SetClaimMoreGO();
                }
            }
        }
    }

    /// <summary>
    /// Same flow as SetTier1Buttons, using the tier 2 flags and prizes and the key t2claimed plus
    /// the index.
    /// </summary>
    void SetTier2Buttons()
    {
        Debug.Log("lordetec--AchievementConstruct--SetTier2Buttons下标:" + currentInfo.index + "当前点：" + currentInfo.currentPoints + "总数：" + currentInfo.t2Pts + "是否可以获得：" + currentInfo.t2got + "是否已经点击：" + currentInfo.t2claimed);
        tier2.claimButton.onClick.RemoveAllListeners();
        tier2.claimMoreBut.onClick.RemoveAllListeners();
        tier2.claimMoreBut.onClick.AddListener(() =>
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier2Buttons--claimMoreBut");
            SetClaimMore(tier2, currentInfo.t2coins, currentInfo.t2souls);
        });
        tier2.claimButton.onClick.AddListener(() =>
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier2Buttons--claimButton:" + currentInfo.index+ "当前点：" + currentInfo.currentPoints+ "总数：" + currentInfo.t2Pts+ "是否可以获得：" + currentInfo.t2got+ "是否已经点击：" + currentInfo.t2claimed);
            SetClaimButton(tier2, currentInfo.t2coins, currentInfo.t2souls);
        });
        tier2.SetClaimGO();
        if (currentInfo.t2got == false)
        {
            tier2.claimButton.interactable = false;
        }
        else
        {
            if (GGManager.isLoginSuccess)
            {
                if (!PlayerPrefs.HasKey("t2claimed" + currentInfo.index))
                {
                    currentInfo.t2claimed = false;
                }
            }
            if (currentInfo.t2claimed == false)
            {
                tier2.claimButton.interactable = true;
            }
            else
            {
                tier2.claimButton.interactable = false;
                if (currentInfo.t2more == true)
                {
                    //看视频领取更多区域
                    tier2.SetClaimMoreGO();
                }
            }
        }
    }

    /// <summary>
    /// Same flow again for tier 3, using the key t3claimed plus the index.
    /// </summary>
    void SetTier3Buttons()
    {
        Debug.Log("lordetec--AchievementConstruct--SetTier3Buttons下标:" + currentInfo.index + "当前点：" + currentInfo.currentPoints + "总数：" + currentInfo.t3Pts + "是否可以获得：" + currentInfo.t3got + "是否已经点击：" + currentInfo.t3claimed+ "是否登陆成功"+ GGManager.isLoginSuccess);
        tier3.claimButton.onClick.RemoveAllListeners();
        tier3.claimMoreBut.onClick.RemoveAllListeners();
        tier3.claimMoreBut.onClick.AddListener(()=> 
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier3Buttons--claimMoreBut");
            SetClaimMore(tier3, currentInfo.t3coins, currentInfo.t3souls);
        });
        tier3.claimButton.onClick.AddListener(() =>
        {
            Debug.Log("lordetec--AchievementConstruct--SetTier3Buttons--claimButton:" + currentInfo.index+"当前点："+ currentInfo.currentPoints + "总数：" + currentInfo.t3Pts + "是否可以获得：" + currentInfo.t3got + "是否已经点击：" + currentInfo.t3claimed);
            Debug.Log("lordetec--AchievementConstruct--SetTier3Buttons--claimButton");
            SetClaimButton(tier3, currentInfo.t3coins, currentInfo.t3souls);
        });
        tier3.SetClaimGO();
        if (currentInfo.t3got == false)
        {
            tier3.claimButton.interactable = false;
        }
        else
        {
            if (GGManager.isLoginSuccess)
            {
                if (!PlayerPrefs.HasKey("t3claimed" + currentInfo.index))
                {
                    currentInfo.t3claimed = false;
                }
            }
            if (currentInfo.t3claimed == false)
            {
                tier3.claimButton.interactable = true;
            }
            else
            {
                tier3.claimButton.interactable = false;
                if (currentInfo.t3more == true)
                {
                    //看视频领取更多区域
                    tier3.SetClaimMoreGO();
                }
            }
        }
    }

    #region 设置刷新状态，和UnlockAchievement绑定的
    /// <summary>
    /// SetProgress must run before the three button setups, because they read the got flags it
    /// updates. SetPercent runs last and reads the claimed flags, which those setups may reset to
    /// false.
    /// </summary>
    internal void UpdatePanel()
    {
        Debug.Log("lordetec--AchievementConstruct--UpdatePanel");
        achName.text = currentInfo.nameToDisplay;
        description.text = currentInfo.description;
        SetImages();
        SetDisabled();
        SetPrizes();
        SetProgress();
        SetTier1Buttons();
        SetTier2Buttons();
        SetTier3Buttons();
        SetPercent();
    }

    /// <summary>
    /// Measures total points against the threshold of the first unclaimed tier, not against that
    /// tier's span, and does not clamp. 5 points toward a t1Pts of 10 gives 0.5, and 12 points
    /// gives 1.2. Only when all three tiers are claimed is the value 1.
    /// </summary>
    void SetPercent()
    {
        if (currentInfo.t1claimed == false)
        {
            percent = (float)(currentInfo.currentPoints) / (float)(currentInfo.t1Pts);
        }
        else if ((currentInfo.t1claimed == true && currentInfo.t2claimed == false))
        {
            percent = (float)(currentInfo.currentPoints) / (float)(currentInfo.t2Pts);

        }
        else if ((currentInfo.t1claimed == true && currentInfo.t2claimed == true) && currentInfo.t3claimed == false)
        {
            percent = (float)(currentInfo.currentPoints) / (float)(currentInfo.t3Pts);
        }
        else
        {
            percent = 1;
        }
    }
    #endregion
    #region 点击按钮（更多奖励按钮和普通按钮）
    /// <summary>
    /// Pays the prize on every call, but changes state only for a tier not yet claimed. For such a
    /// tier it logs analytics if the manager exists, marks the tier got and claimed, writes the
    /// PlayerPrefs key that the SetTierN methods check, and sets the more flag that unlocks the
    /// video bonus.
    /// </summary>
    void SetClaimButton(AchievementTierPanel tier, int coins, int souls)
    {
        GGManager.Log("AchievementConstruct SetClaimButton");
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();
        if (tier.Equals(tier1) && !currentInfo.t1claimed)
        {
            AnalyticsModuleManager analytics = AnalyticsModuleManager.instance;
            if (analytics != null)
            {
                analytics.devToDev.LogGetAchievement(currentInfo.index, 1);
            }
            currentInfo.t1got = true;
            currentInfo.t1claimed = true;
            PlayerPrefs.SetInt("t1claimed" + currentInfo.index.ToString(),1);
            currentInfo.t1more = true;
        }

        if (tier.Equals(tier2) && !currentInfo.t2claimed)
        {
            AnalyticsModuleManager analytics = AnalyticsModuleManager.instance;
            if (analytics != null)
            {
                analytics.devToDev.LogGetAchievement(currentInfo.index, 2);
            }
            currentInfo.t2got = true;
            currentInfo.t2claimed = true;
            currentInfo.t2more = true;
            PlayerPrefs.SetInt("t2claimed" + currentInfo.index, 1);
        }

        if (tier.Equals(tier3) && !currentInfo.t3claimed)
        {
            AnalyticsModuleManager analytics = AnalyticsModuleManager.instance;
            if (analytics != null)
            {
                analytics.devToDev.LogGetAchievement(currentInfo.index, 3);
            }
            PlayerPrefs.SetInt("t3claimed" + currentInfo.index.ToString(), 1);
            currentInfo.t3got = true;
            currentInfo.t3claimed = true;
            currentInfo.t3more = true;
        }
        // Only the main image and this tier's claim-more area are refreshed here; the buttons keep
        // their interactable state until the next UpdatePanel.
        PlayFabStats.instance.SetUserAchievementData();
        SetMainImage();
        tier.SetClaimMoreGO();
    }

    /// <summary>
    /// The bonus is paid inside the callback handed to AdsModel, so nothing is paid unless that
    /// callback is invoked. The tier, coins and souls are fixed when the button is clicked.
    /// </summary>
    void SetClaimMore(AchievementTierPanel tier, int coins, int souls)
    {
        System.Action action = () =>
        {
            AddPrize(tier, coins, souls, true);
        };
        AdsModel.Instance.ShowVideoForReward(action);
    }

    /// <summary>
    /// Clears the tier's more flag so its Set…Buttons method stops showing the video bonus, pays
    /// the prize again and rebuilds the panel. The bonus analytics counter goes up only when
    /// fromClaimMore is true, which is what SetClaimMore passes.
    /// </summary>
    void AddPrize(AchievementTierPanel tier, int coins, int souls, bool fromClaimMore= false)
    {
        Debug.Log("lordetec--AchievementConstruct--AddPrize");
        if (tier.Equals(tier1))
        {
            currentInfo.t1more = false;
        }

        if (tier.Equals(tier2))
        {
            currentInfo.t2more = false;
        }

        if (tier.Equals(tier3))
        {
            currentInfo.t3more = false;
        }
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins, true);
        soulsHandler.AddSoulsAnimation(souls, true);
        if (claim != null)
            claim.Play();
        UpdatePanel();
        if (fromClaimMore)
        {
            AnalyticsModuleManager analytics = AnalyticsModuleManager.instance;
            if (analytics != null)
            {
                analytics.devToDev.IncrementDPAchievements();
            }
        }
    }
    #endregion
    //传递过去+界面的进度
    public float GetPercent()
    {
        // Returns the value from the last SetPercent call, which can be above 1.
        return percent;
    }

    /// <summary>
    /// Replaces the text of every Text that reads exactly "achievements" with a Chinese label.
    /// FindObjectsOfType returns only active objects, but GetComponentsInChildren(true) also
    /// reaches their inactive children.
    /// </summary>
    void Start()
    {
        GGManager.Log("AchievementConstruct Start");
        object[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for (int i = 0; i < objs.Length; i++)
        {
            Text[] tmpText = ((GameObject)objs[i]).GetComponentsInChildren<Text>(true);
            for (int j = 0; j < tmpText.Length; j++)
            {
                if (tmpText[j].text == "achievements")
                {
                    tmpText[j].text = "成就";
                }
            }
        }
    }

    private void SaveAchievementJsonFile()
    {
        if (!GGManager.isLoginSuccess)
        {
            //判断数据不为空，才保存
            if (GlobalController.instance.achievements != null && GlobalController.instance.achievements.achievements.Count == 17)
            {
                for (int i = 0; i < GlobalController.instance.achievements.achievements.Count; i++)
                {
                    Debug.Log("lordetec--save成就是否为空：" + (GlobalController.instance.achievements.achievements[i] == null));
                    if (GlobalController.instance.achievements.achievements[i] == null)
                    {
                        return;
                    }
                }
                
                SaveAchievementToJSON((Application.persistentDataPath + "/AchievementLists/" + "AchievementInfoData.json"), GlobalController.instance.achievements.achievements);
                Debug.Log("lordetec--GameSettingsMenu--ApplicationFocus保存成就");
            }
        }
    }

    /// <summary>
    /// 将成就列表数据，保存为json文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="achievementInfos"></param>
    private void SaveAchievementToJSON(string path, List<AchievementInfo> achievementInfos)
    {
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/AchievementLists/"); //若路径不存在则自动创建

        string jsonData = JsonConvert.SerializeObject(achievementInfos, Formatting.Indented);//将结构体转换为json文本格式的字符串
        System.IO.File.WriteAllText(path, jsonData);//存储json到本地
    }

    private void OnDisable()
    {
        Debug.Log("lordetec--AchievementConstruct--OnDisable");
    }
}
