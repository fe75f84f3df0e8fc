/*
 * Drives the main-menu and in-game overlay panels: a settings banner that slides down, achievement
 * and daily-quest banners that scale up over a dimming blocker, and a "no internet" popup that
 * fades in and closes itself. Opening a banner slides the side buttons off to the left, and
 * closing one slides them back. Start records the home positions that every later animation
 * returns to, so it must run before any open or close call. Achievement rows are reused, filled
 * from GlobalController, sorted and saved to JSON. Daily-quest rows are rebuilt on each open.
 * Escape and loss of app focus go through the same paths, pausing offline play with
 * Time.timeScale.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ragdoll.Menu;


    public partial class GameSettingsMenu : MonoBehaviour
    {
        /// <summary>
        /// Dimming layer behind opened banners; its colour is animated between fully transparent
        /// and semi-transparent black, and it is deactivated once a banner finishes closing.
        /// </summary>
        public SLayout blocker;
        /// <summary>
        /// Side buttons that slide out of view while a banner is open. Element 0 supplies the home
        /// x for all of them and is skipped while the store is active, so the array must not be
        /// empty.
        /// </summary>
        public SLayout[] buttonsToHide;
        public float hideAnimTime;
        /// <summary>
        /// Extra gap added when pushing buttons off-screen. For example, with startButX 0, width
        /// 200 and widthOffset 20, a button ends at x = -220.
        /// </summary>
        public float widthOffset;

        public SLayout settingsBanner;

        public SLayout achievementsBanner;
        public Button achButton;

        public SLayout questsBaner;
        public Button questButton;

        public SLayout noInternetBanner;
        public SLayout noInternetInner;
        public Button closeNoInternet;

        /// <summary>
        /// Duration shared by the banner scale animations, the blocker fade, the settings slide and
        /// the no-internet popup.
        /// </summary>
        public float scaleAnimTime;

        public GameObject achievementPanel;
        public RectTransform achPanelsParent;
        public ScrollRect scroll;

        public GameObject redButton;

        public GameObject questPanel;
        public Transform questPanelParent;
        public GameObject questRedButton;

        public GameSettings settings;

        /// <summary>
        /// Home x for every entry in buttonsToHide, read from element 0 in Start before anything
        /// moves.
        /// </summary>
        private float startButX;
        /// <summary>
        /// Resting y of the open settings banner; closed positions are computed as an offset from
        /// it.
        /// </summary>
        private float startSettingsY;
        private Menu menu;
        private ResultsHandler results;
        private Dictionary<AchievementInfo, AchievementConstruct> achDict = new Dictionary<AchievementInfo, AchievementConstruct>();
        private List<AchievementConstruct> achList = new List<AchievementConstruct>();
        private UIPooler pool;
        private CoinsHandler coins;
        private SoulsHandler souls;
        /// <summary>
        /// Set after the first SetAchievements call so that panels are created or hidden only once
        /// per component lifetime.
        /// </summary>
        private bool achSet = false;

        private void Start()
        {
            GGManager.GetInstance();
            menu = FindObjectOfType<Menu>();
            results = FindObjectOfType<ResultsHandler>();

            pool = GetComponent<UIPooler>();
            coins = FindObjectOfType<CoinsHandler>();
            souls = FindObjectOfType<SoulsHandler>();

            // Captured before the settings banner is moved below, so both values are the layout
            // positions of the scene.
            startButX = buttonsToHide[0].position.x;
            startSettingsY = settingsBanner.position.y;
            CheckRedButton();
            CheckRedQuestButton();

            if (blocker != null) blocker.gameObject.SetActive(false);
            // Pushes the settings banner up by its own height so it starts out of view;
            // OpenSettings animates it back to startSettingsY.
            settingsBanner.position += new Vector2(0f, settingsBanner.height);
            settingsBanner.gameObject.SetActive(false);

            // The achievements banner stays active at scale 0 while quests are deactivated.
            // CloseBanner returns early at scale 0, so closing a banner that was never opened does
            // nothing.
            achievementsBanner.scale = 0f;
            achievementsBanner.gameObject.SetActive(true);
            questsBaner.scale = 0f;
            questsBaner.gameObject.SetActive(false);
            noInternetBanner.color = new Color(0f, 0f, 0f, 0f);
            noInternetBanner.gameObject.SetActive(false);

            SetButtons();
            GGManager.Log("GameSettingsMenu Start");      
            // Scans every GameObject in the scene, including inactive children. It hides each
            // Button named "Info" and replaces Text whose whole content equals one of the listed
            // labels with a fixed replacement string. Only exact, case-sensitive matches change.
            var allGO = FindObjectsOfType(typeof(GameObject)) as GameObject[];
            for (int i = 0; i < allGO.Length; i++)
            {
                var InfoButtons = allGO[i].GetComponentsInChildren<Button>(true);
                for (int j = 0; j < InfoButtons.Length; j++)
                {
                    if (InfoButtons[j].name == "Info")
                    {
                        InfoButtons[j].gameObject.SetActive(false);
                    }
                }

                var allText = allGO[i].GetComponentsInChildren<Text>(true);
                for (int j = 0; j < allText.Length; j++)
                {

                    if (allText[j].text == "daily quests")
                    {
                        allText[j].text = "每日任务";
                    }
                    else if (allText[j].text == "Native Controls")
                    {
                        allText[j].text = "模式一";
                    }
                    else if (allText[j].text == "hybrid joystick")
                    {
                        allText[j].text = "模式二";
                    }
                    else if (allText[j].text == "float joystick")
                    {
                        allText[j].text = "模式三";
                    }
                    else if (allText[j].text == "game settings")
                    {
                        allText[j].text = "游戏设置";
                    }
                    else if (allText[j].text == "Upgrade")
                    {
                        allText[j].text = "升级";
                    }
                    else if (allText[j].text == "progress reached")
                    {
                        allText[j].text = "进展";
                    }
                    else if (allText[j].text == "Energy")
                    {
                        allText[j].text = "能量";
                    }
                    else if (allText[j].text == "shop")
                    {
                        allText[j].text = "商店";
                    }
                    else if (allText[j].text == "ROULETTE")
                    {
                        allText[j].text = "轮盘";
                    }
                    else if (allText[j].text == "souls")
                    {
                        allText[j].text = "灵魂";
                    }
                    else if (allText[j].text == "105 souls")
                    {
                        allText[j].text = "105 灵魂";
                    }
                    else if (allText[j].text == "630 souls")
                    {
                        allText[j].text = "630 灵魂";
                    }
                    else if (allText[j].text == "1365 souls")
                    {
                        allText[j].text = "1365 灵魂";
                    }
                    else if (allText[j].text == "2940 souls")
                    {
                        allText[j].text = "2940 灵魂";
                    }
                    else if (allText[j].text == "7875 souls")
                    {
                        allText[j].text = "7875 灵魂";
                    }
                    else if (allText[j].text == "achievement unlocked")
                    {
                        allText[j].text = "解锁成就";
                    }
                    else if (allText[j].text == "105 soul")
                    {
                        allText[j].text = "105 灵魂";
                    }
                    else if (allText[j].text == "630 soul")
                    {
                        allText[j].text = "630 灵魂";
                    }
                }
            }
        }

        /// <summary>
        /// Sets the disabled colour of both the achievement and quest buttons to white, but only
        /// once both progress counters reach their thresholds (TutorialsFinished at least 2,
        /// CustomMenu at least 5). The ColorBlock is copied from achButton and applied to both.
        /// </summary>
        internal void SetButtons()
        {
            if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2)
            {
                if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
                {
                    var colors = achButton.colors;
                    colors.disabledColor = Color.white;

                    achButton.colors = colors;
                    questButton.colors = colors;
                }
            }
        }

        /// <summary>
        /// Rebuilds achDict and achList from the panels under achPanelsParent, then saves and sorts
        /// them. The k-th active child is paired with achievement k, and inactive children are
        /// skipped without using up an index.
        /// </summary>
        private void SetAchievements()
        {
            Debug.Log("dbg--GameSettingsMenu--SetAchievements");
            achDict.Clear();
            achList.Clear();

            if (!achSet)
            {
                var childrenCount = achPanelsParent.childCount;
                var listCount = GlobalController.instance.achievements.achievements.Count;
                // On the first call the child count is matched to the achievement count. For
                // example, 15 children and 17 achievements means 2 new panels from the pool; 20
                // children and 17 achievements hides children 0, 1 and 2.
                if (childrenCount < listCount)
                {
                    for (int i = 0; i < listCount - childrenCount; i++)
                    {
                        pool.CreateNewObject(achievementPanel);
                    }
                }
                else if (childrenCount > listCount)
                {
                    for (int i = 0; i < childrenCount - listCount; i++)
                    {
                        achPanelsParent.GetChild(i).gameObject.SetActive(false);
                    }
                }
                achSet = true;
            }

            int additionalIndex = 0;
            for (int i = 0; i < achPanelsParent.childCount; i++)
            {
                if (achPanelsParent.GetChild(i) != null && achPanelsParent.GetChild(i).gameObject.activeSelf)
                {
                    var panel = achPanelsParent.GetChild(i).GetComponent<AchievementConstruct>();
                    panel.currentInfo = GlobalController.instance.achievements.achievements[additionalIndex];
                    panel.soulsHandler = souls;
                    panel.coinsHandler = coins;
                    panel.UpdatePanel();

                    // Dictionary.Add throws if the same AchievementInfo key is already present, so
                    // each achievement instance may appear only once in the list.
                    achDict.Add(GlobalController.instance.achievements.achievements[additionalIndex], panel);

                    achList.Add(panel);

                    additionalIndex++;
                }
            }
            // The file is written only when the list holds exactly 17 entries; with any other
            // count nothing is saved here.
            if (GlobalController.instance.achievements != null && GlobalController.instance.achievements.achievements.Count == 17)//保本地
            {
                for(int i = 0; i < GlobalController.instance.achievements.achievements.Count; i++)
                {
                    Debug.Log("dbg--成就是否为空：" + (GlobalController.instance.achievements.achievements[i]==null));
                    if(GlobalController.instance.achievements.achievements[i] == null)
                    {
                        break;
                    }
                }
                Debug.Log("dbg--GameSettingsMenu--SetAchievements保存成就");
                SaveAchievementToJSON(Application.persistentDataPath + "/AchievementLists/" + "AchievementInfoData.json", GlobalController.instance.achievements.achievements);
            }
            // Sorting runs last because it reorders achList and the sibling order of the rows
            // built above.
            SortAchievements();
        }

        /// <summary>
        /// Turns the achievement alert marker on if any tier of any achievement is reached but not
        /// yet claimed, and stops at the first such case. An empty list leaves it off.
        /// </summary>
        public void CheckRedButton()
        {
            redButton.SetActive(false);
            if (GlobalController.instance.achievements.achievements != null && GlobalController.instance.achievements.achievements.Count > 0)
            {
                var achievements = GlobalController.instance.achievements.achievements;
                foreach (var a in achievements)
                {
                    if ((a.t1got && !a.t1claimed) || (a.t2got && !a.t2claimed) || (a.t3got && !a.t3claimed))
                    {
                        redButton.SetActive(true);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Turns the quest alert marker on when one of today's quests is achieved and either of its
        /// two claim flags is still false. Quests not in todaysQuests are ignored.
        /// </summary>
        public void CheckRedQuestButton()
        {
            questRedButton.SetActive(false);
            foreach (var qs in DailyQuestData.Instance.statusList)
            {
                if (DailyQuestData.Instance.todaysQuests.Contains(qs.questIndex) && qs.IsAchieved())
                {
                    if (!qs.claimed || !qs.claimedMore)
                    {
                        if (questRedButton != null)
                        {
                            questRedButton.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Destroys the existing QuestConstruct rows, then creates one row for each quest whose
        /// index is in today's list. Unity's Destroy is deferred to the end of the frame, so the
        /// old rows are still in the hierarchy while the new ones are added.
        /// </summary>
        private void SetQuests()
        {
            foreach (var q in questPanelParent.GetComponentsInChildren<QuestConstruct>())
            {
                Destroy(q.gameObject);
            }

            for (int i = 0; i < GlobalController.instance.dailyQuest.questList.Count; i++)
            {
                if (DailyQuestData.Instance.todaysQuests.Contains(GlobalController.instance.dailyQuest.questList[i].index))
                {
                    var quest = Instantiate(questPanel, questPanelParent).GetComponent<QuestConstruct>();
                    quest.coinsHandler = coins;
                    quest.soulsHandler = souls;
                    quest.currentInfo = GlobalController.instance.dailyQuest.questList[i];

                    // The index is updated before UpdatePanel because the panel draws from
                    // currentInfo and its index.
                    quest.UpdateIndex();
                    quest.UpdatePanel();
                }
            }
        }

        /// <summary>
        /// Disables the quest and achievement buttons right away and slides each side button left
        /// off its home x. ShowButtons turns the two buttons back on from its animation completion
        /// callback.
        /// </summary>
        public void HideButtons()
        {
            questButton.interactable = false;
            achButton.interactable = false;
            foreach (var sl in buttonsToHide)
            {
                if (sl == buttonsToHide[0])
                {
                    // While the store is active, the first button is left where it is during both
                    // hiding and showing.
                    if (menu != null && menu.IsStoreActive()) continue;
                }

                if (sl.isAnimating)
                {
                    sl.CancelAnimations();
                }
                // The lambda sets the target position for the animation, which runs over
                // hideAnimTime.
                sl.Animate(hideAnimTime, () =>
                {
                    sl.position = new Vector2(startButX - sl.width - widthOffset, sl.position.y);
                });
            }
        }

        public void ShowButtons()
        {
            foreach (var sl in buttonsToHide)
            {
                if (sl == buttonsToHide[0])
                {
                    if (menu != null && menu.IsStoreActive()) continue;
                }

                if (sl.isAnimating)
                {
                    sl.CancelAnimations();
                }
                // Buttons already at their home x are skipped, so no animation and no completion
                // callback runs for them.
                if (sl.position == new Vector2(startButX, sl.position.y))
                {
                    continue;
                }
                sl.Animate(hideAnimTime, () =>
                {
                    sl.position = new Vector2(startButX, sl.position.y);
                }, () =>
                {
                    questButton.interactable = true;
                    achButton.interactable = true;
                });
            }
        }

        /// <summary>
        /// Shows an ad, plays a click and slides the settings banner down to startSettingsY. Input
        /// animation is enabled only after the slide finishes, while DrawMenu runs at once so the
        /// content is ready during the slide.
        /// </summary>
        public void OpenSettings()
        {

            GGManager.Log("GameSettingsMenu OpenSettings");
            GGManager.showAD(1);
            AudioManager.instance.Click();

            settingsBanner.gameObject.SetActive(true);
            if (settingsBanner.isAnimating)
            {
                settingsBanner.CancelAnimations();
            }
            settingsBanner.Animate(scaleAnimTime, () =>
            {
                settingsBanner.position = new Vector2(settingsBanner.position.x, startSettingsY);
            }, () =>
            {
                settings.EnableInputAnim(true);
            });
            settings.DrawMenu();
        }

        public void OpenSettingsFromGame()
        {
            // The game is paused only when offline. Connected Photon sessions keep running, since
            // timeScale would not stop other players.
            if (!Photon.Pun.PhotonNetwork.IsConnected)
            {
                Time.timeScale = 0;
            }

            GGManager.Log("GameSettingsMenu OpenSettingsFromGame");
            OpenSettings();
        }

        /// <summary>
        /// Does nothing if the banner is already inactive. In the scene named "Menu", the close is
        /// handed to ShowUnityFleeVideo as a callback. If AdsModel.Instance is null in that scene,
        /// the banner stays open.
        /// </summary>
        public void CloseSettings()
        {
            if (!settingsBanner.gameObject.activeSelf) return;

            AudioManager.instance.BackButton();

            if (SceneManager.GetActiveScene().name == "Menu")
            {
                Action action = delegate
                {
                    _CloseSettings();
                };

                var adsModel = AdsModel.Instance;
                if (adsModel != null) adsModel.ShowUnityFleeVideo(action);
            }
            else _CloseSettings();
        }

        /// <summary>
        /// Turns off input animation before the slide starts, then deactivates the banner when the
        /// animation completes.
        /// </summary>
        void _CloseSettings()
        {
            if (settingsBanner.isAnimating)
            {
                settingsBanner.CancelAnimations();
            }
            settings.EnableInputAnim(false);

            settingsBanner.Animate(scaleAnimTime, () =>
            {
                settingsBanner.position = new Vector2(settingsBanner.position.x, startSettingsY + settingsBanner.width);
            }, () =>
            {
                settingsBanner.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Opens quests only once both progress counters pass their thresholds (TutorialsFinished
        /// at least 2, CustomMenu at least 4). An empty quest list shows the no-internet popup
        /// instead.
        /// </summary>
        public void OpenQuests()
        {
            if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2)
            {
                if (PlayerGlobalSettings.Instance.CustomMenu >= 4)
                {
                    if (GlobalController.instance.dailyQuest.questList.Count > 0)
                    {
                        OpenBanner(questsBaner);
                        // Rows are rebuilt after the banner open has started, so they fill in
                        // while it scales up.
                        SetQuests();
                    }
                    else OpenNoInternet();
                }
            }
        }

        public void CloseQuests()
        {
            CloseBanner(questsBaner);
            CheckRedQuestButton();
        }

        /// <summary>
        /// An empty achievement list shows the no-internet popup. Otherwise user achievement data
        /// is pushed through PlayFabStats before the banner opens and the rows are rebound.
        /// </summary>
        public void OpenAchievements()
        {
            if (GlobalController.instance.achievements.achievements.Count > 0)
            {
                PlayFabStats.instance.SetUserAchievementData();
                OpenBanner(achievementsBanner);
                SetAchievements();
            }
            else OpenNoInternet();
        }

        /// <summary>
        /// Saves the list only when it holds exactly 17 entries. The banner is closed without
        /// deactivating it, so it stays active at scale 0 as set in Start. The alert marker is then
        /// rechecked.
        /// </summary>
        public void CloseAchievements()
        {
            Debug.Log("dbg--GameSettingsMenu--CloseAchievements");
            if (GlobalController.instance.achievements.achievements != null && GlobalController.instance.achievements.achievements.Count == 17)//本地保存
            {
                SaveAchievementToJSON(Application.persistentDataPath + "/AchievementLists/" + "AchievementInfoData.json", GlobalController.instance.achievements.achievements);
            }
            CloseBanner(achievementsBanner, false);
            CheckRedButton();
        }

        /// <summary>
        /// An open info overlay inside settings takes priority and is closed instead of settings.
        /// Otherwise timeScale is reset to 1, undoing the pause from OpenSettingsFromGame. The
        /// achievement and quest checks run independently after that.
        /// </summary>
        public void ClosePanels()
        {
            if (settingsBanner.gameObject.activeInHierarchy)
            {
                if (settings.infoBG.gameObject.activeSelf)
                {
                    settings.CloseInfo();
                }
                else
                {
                    if (Time.timeScale != 1f) Time.timeScale = 1f;

                    CloseSettings();
                }
            }

            if (achievementsBanner.gameObject.activeInHierarchy)
            {
                CloseAchievements();
            }
            if (questsBaner.gameObject.activeInHierarchy)
            {
                CloseQuests();
            }
        }

        /// <summary>
        /// Returns at once when GGManager.isTest is set. Otherwise it fades the backdrop to
        /// semi-transparent black, scales the inner box from 0 to 1, and schedules CloseNoInternet
        /// after 2 seconds.
        /// </summary>
        public void OpenNoInternet()
        {
            GGManager.Log("GameSettingsMenu OpenNoInternet");
            if (GGManager.isTest) return;

            AudioManager.instance.Click();

            closeNoInternet.interactable = true;

            noInternetBanner.color = new Color(1f, 1f, 1f, 0f);
            noInternetInner.scale = 0f;
            noInternetBanner.gameObject.SetActive(true);
            if (noInternetBanner.isAnimating)
            {
                noInternetBanner.CancelAnimations();
            }
            noInternetBanner.Animate(scaleAnimTime, () =>
            {
                noInternetBanner.color = new Color(0f, 0f, 0f, 0.5882353f);
            });
            if (noInternetInner.isAnimating)
            {
                noInternetInner.CancelAnimations();
            }
            noInternetInner.Animate(scaleAnimTime, () =>
            {
                noInternetInner.scale = 1f;
            });
            // Invoke finds the method by name, so renaming CloseNoInternet would silently stop the
            // automatic close.
            Invoke("CloseNoInternet", 2f);
        }

        public void CloseNoInternet()
        {
            // Cancelling the pending Invoke stops the timer from running this a second time after
            // a manual close.
            CancelInvoke("CloseNoInternet");

            AudioManager.instance.BackButton();
            // Disabled so the close button cannot start a second close animation while the popup
            // fades out.
            closeNoInternet.interactable = false;

            if (noInternetBanner.isAnimating)
            {
                noInternetBanner.CancelAnimations();
            }
            noInternetBanner.Animate(scaleAnimTime, () =>
            {
                noInternetBanner.color = new Color(0f, 0f, 0f, 0f);
            });
            if (noInternetInner.isAnimating)
            {
                noInternetInner.CancelAnimations();
            }
            noInternetInner.Animate(scaleAnimTime, () =>
            {
                noInternetInner.scale = 0f;
            }, () =>
            {
                // Deactivation waits for the inner scale animation to finish so the popup is
                // visible while it shrinks.
                noInternetBanner.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Returns early when the banner is already at scale 0. Otherwise it brings the side
        /// buttons back, fades the blocker out and shrinks the banner. The blocker, and the banner
        /// when disableBanner is true, are deactivated only after the shrink completes.
        /// </summary>
        void CloseBanner(SLayout banner, bool disableBanner = true)
        {
            if (banner.scale == 0f) return;

            AudioManager.instance.BackButton();

            ShowButtons();
            if (banner.isAnimating)
            {
                banner.CancelAnimations();
            }
            if (blocker.isAnimating)
            {
                blocker.CancelAnimations();
            }
            blocker.Animate(scaleAnimTime, () =>
            {
                blocker.color = new Color(0f, 0f, 0f, 0f);
            });

            if (achievementsBanner == banner)
            {
                // Scrolls achievements back to the top and locks vertical scrolling while the
                // banner is closed.
                scroll.content.anchoredPosition = Vector2.zero;
                scroll.vertical = false;
            }
            banner.Animate(scaleAnimTime, () =>
            {
                banner.scale = 0f;
            }, () =>
            {
                if (disableBanner) banner.gameObject.SetActive(false);
                blocker.gameObject.SetActive(false);
            });

        }

        /// <summary>
        /// Hides the side buttons, fades the blocker in and scales the banner to 1. Any running
        /// animation on the blocker or banner is cancelled first so the new target wins.
        /// </summary>
        void OpenBanner(SLayout banner)
        {
            AudioManager.instance.Click();

            HideButtons();

            blocker.gameObject.SetActive(true);
            if (blocker.isAnimating)
            {
                blocker.CancelAnimations();
            }
            blocker.Animate(scaleAnimTime, () =>
            {
                blocker.color = new Color(0f, 0f, 0f, 0.5882353f);
            });

            if (!banner.gameObject.activeSelf)
            {
                banner.gameObject.SetActive(true);
            }

            if (banner.isAnimating)
            {
                banner.CancelAnimations();
            }
            if (achievementsBanner == banner)
            {
                // The scroll reset runs both before and after the scale animation, so any movement
                // gained during the animation is cleared.
                scroll.StopMovement();
                scroll.content.anchoredPosition = Vector2.zero;
                scroll.vertical = true;
                banner.Animate(scaleAnimTime, () =>
                {
                    banner.scale = 1f;
                }, () =>
                {
                    scroll.StopMovement();
                    scroll.content.anchoredPosition = Vector2.zero;
                    scroll.vertical = true;
                });
            }
            else banner.Animate(scaleAnimTime, () =>
            {
                banner.scale = 1f;
            });
        }


        /// <summary>
        /// When the app loses focus during offline play in a scene that is not "Menu" and not a
        /// tutorial, it opens settings and pauses. With no ResultsHandler, or once the game is
        /// over, nothing happens.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            if (!focusStatus)
            {
                if (!Photon.Pun.PhotonNetwork.IsConnected)
                {
                    if (SceneManager.GetActiveScene().name != "Menu")
                    {
                        if (!SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
                        {
                            if (results != null && !results.gameOver)
                            {
                                OpenSettingsFromGame();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Escape works as back. It closes the settings info overlay or settings itself if they are
        /// open. In the menu or after game over it closes any open banners. During a non-tutorial
        /// game it opens settings and pauses.
        /// </summary>
        private void Update()
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (settingsBanner.gameObject.activeInHierarchy)
                {
                    if (settings.infoBG.gameObject.activeSelf)
                    {
                        settings.CloseInfo();
                    }
                    else
                    {
                        if (Time.timeScale != 1f) Time.timeScale = 1f;

                        CloseSettings();
                    }
                }
                else
                {
                    // A missing ResultsHandler is treated the same as a finished game.
                    if (results == null || (results != null && results.gameOver))
                    {
                        ClosePanels();
                    }
                    else
                    {
                        if (!SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
                        {
                            OpenSettingsFromGame();
                        }
                    }
                }
            }
        }



        private void SaveAchievementToJSON(string path, List<AchievementInfo> achievementInfos)
        {
            // CreateDirectory does nothing if the folder already exists. The caller's path has to
            // lie inside this folder for the write to succeed on first use.
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/AchievementLists/");

            var serialized = JsonConvert.SerializeObject(achievementInfos, Formatting.Indented);
            // Overwrites the whole file with indented Newtonsoft JSON of the full list.
            System.IO.File.WriteAllText(path, serialized);
        }

        // Rows furthest on first and the finished ones last; a tie goes by achievement index.
        private void SortAchievements()
        {
            // bool.CompareTo puts false before true, so rows whose third tier is unclaimed come
            // first. Swapping a and b in the percent comparison sorts by percent descending: with
            // a at 80 and b at 40, the result is negative and a comes first.
            achList.Sort((a, b) =>
            {
                int done = a.currentInfo.t3claimed.CompareTo(b.currentInfo.t3claimed);
                if (done != 0) return done;
                int percent = b.GetPercent().CompareTo(a.GetPercent());
                return percent != 0 ? percent : a.currentInfo.index.CompareTo(b.currentInfo.index);
            });

            // Setting sibling indices in list order makes the layout under the parent show the
            // sorted order.
            for (int i = 0; i < achList.Count; i++)
            {
                achList[i].transform.SetSiblingIndex(i);
            }
        }

    }
