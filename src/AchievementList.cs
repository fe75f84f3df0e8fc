/*
 * Loads the achievement catalogue, daily quests and player progress from PlayFab after login. If
 * the catalogue is missing from the server, it falls back to a JSON copy in persistent storage,
 * which is seeded from streaming assets on first run. GetPlayerCombinedInfo fetches title data,
 * statistics, user data and profile in one request and passes each part to a setter, in an order
 * the later setters depend on. The online and offline paths both attach sprites and then call
 * GetNewAchievements, which picks the newly reached tiers and completed daily quests and plays a
 * panel that reveals their icons one by one before hiding and destroying them. The
 * showingAchievemets flag blocks another run until the hide animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Ragdoll.Settings;
using Ragdoll.Upgrades;
using System;
using LitJson;
using JsonObject = PlayFab.Json.JsonObject;
using System.IO;
using System.Text;

public class AchievementList : MonoBehaviour
{
    /// <summary>
    /// Per-achievement tier flags read from the "AchievementStatus" user data and matched to
    /// catalogue entries by achievementIndex; if the server has no such key, this list is what
    /// SetDefaultAchievements uploads.
    /// </summary>
    List<AchievementStatus> statusList = new List<AchievementStatus>();

    public GameObject slidePlane;

    /// <summary>
    /// Rebuilt on every GetNewAchievements run; maps each achievement with a newly reached tier to
    /// that tier, and the list never holds more than one value.
    /// </summary>
    Dictionary<AchievementInfo, List<int>> newAchievements = new Dictionary<AchievementInfo, List<int>>();
    /// <summary>
    /// Icons keyed by reveal order starting at 1, so the show and hide loops can index 1..Count
    /// without gaps.
    /// </summary>
    Dictionary<int, GameObject> iconList = new Dictionary<int, GameObject>();
    AchievementListData dataAsset;

    public GameObject redButton;
    public GameObject bronze, silver, gold, iconHolder, questIcon;
    public HorizontalLayoutGroup questLayout;
    public SLayout newAchPanel;
    public SLayout[] tapeS;
    public Transform achLayout;
    public int maxIconsOnLayout;
    public VerticalLayoutGroup vertGroup;
    public int onePadding, twoPadding;
    public float panelAnimTime, waitBetween;

    internal bool showingAchievemets;
    bool newQuests, newAch;

    SLayout layout;
    GameSettingsMenu gameSettings;

    string appVersion;

    bool recounted;
    /// <summary>
    /// Starts with the panel transparent and inactive and both icon rows hidden, so nothing shows
    /// until ShowNewAchievements fades the panel in.
    /// </summary>
    void Start()
    {
        dataAsset = GlobalController.instance.achievements;
        layout = GetComponent<SLayout>();
        gameSettings = FindObjectOfType<GameSettingsMenu>();
        newAchPanel.color = new Color(1, 1, 1, 0);
        newAchPanel.gameObject.SetActive(false);
        SetLayouts(false);
        Debug.Log("lordetec--AchievementList--Start");
    }


    public void GetPlayerCombinedInfo()
    {
        var profileConstraints = new PlayerProfileViewConstraints()
        {
            ShowLastLogin = true
        };

        var request = new GetPlayerCombinedInfoRequest();
        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
        {
            GetTitleData = true,
            GetUserData = true,
            GetPlayerStatistics = true,
            GetPlayerProfile = true,
            ProfileConstraints = profileConstraints
        };

        // The request is built first but only sent once login has succeeded; the catalogue is
        // cleared only after this check, so a failed login keeps whatever list was already loaded.
        if (!GGManager.isLoginSuccess)//登录不成功,不继续往下执行
        {
            return;
        }
        dataAsset.achievements.Clear();
        PlayFabClientAPI.GetPlayerCombinedInfo(request,
            result =>
            {
                // Order matters: SetTitleData fills dataAsset.achievements and appVersion, which
                // SetStatistics needs for matching points and SetUserData needs for tier flags and
                // the version check.
                SetTitleData(result.InfoResultPayload.TitleData);
                SetQuestList(result.InfoResultPayload.TitleData);
                SetStatistics(result.InfoResultPayload.PlayerStatistics);

                SetUserData(result.InfoResultPayload.UserData);
                SetLoginTime(result.InfoResultPayload.PlayerProfile);
                // An empty list here means the title data had no key starting with
                // "AchievementList", so the saved JSON copy is loaded instead.
                if (dataAsset.achievements.Count > 0)
                {
                    PlayFabLogin pLog = FindObjectOfType<PlayFabLogin>();
                    SetImagesToAchievements();
                    if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2 && pLog != null)
                    {

                        pLog.SetMpButton(true);

                    }
                    FindObjectOfType<GameSettingsMenu>().CheckRedButton();
                    // A zero testXP statistic together with exactly one finished tutorial marks
                    // tutorial achievement 1 and uploads the stat.
                    if (PlayFabStats.instance.GetStatistic(StatName.testXP) == 0 && PlayerGlobalSettings.Instance.TutorialsFinished == 1)
                    {
                        PlayFabStats.instance.SetTutorialAchievement(1, true);
                        PlayFabStats.instance.UploadStat(StatName.testXP);
                    }
                    GetNewAchievements();
                }
                else
                {
                    MonoDebug.Log("no achievements loaded, loading the saved list");
                    GetAchievementListInfo(Application.persistentDataPath + "/AchievementLists/AchievementInfoData.json");
                }
            },
           error => MonoDebug.Log("Got error getting request: " + error.GenerateErrorReport()));
    }
    #region 版本区
    /// <summary>
    /// Uses the profile's last-login time when a profile came back, otherwise the local clock.
    /// </summary>
    private void SetLoginTime(PlayerProfileModel profile)
    {
        if (profile != null)
            GlobalController.instance.achievements.thisLogin = profile.LastLogin.Value;
        else
            GlobalController.instance.achievements.thisLogin = DateTime.Now;
    }

    private void SetTitleData(Dictionary<string, string> data)
    {
        Debug.Log($"lordetec--AchievementList--SetTitleData:{data.Count}");
        // Keys are matched by prefix, so if several keys start with "AchievementList" the last one
        // enumerated replaces the list; each parsed list is also written to disk for offline use.
        foreach (var item in data)
        {
            Debug.Log("lordetec--SetTitleData--:" + item.Key + "值" + item.Value);
            if (item.Key.StartsWith("AchievementList"))
            {
                dataAsset.achievements = JsonConvert.DeserializeObject<List<AchievementInfo>>(item.Value);

                SaveAchievementToJSON(Application.persistentDataPath + "/AchievementLists/AchievementInfoData.json", dataAsset.achievements); //把获取的数据存储到json文件中
                Debug.Log($"lordetec--AchievementList--SetTitleData--Key：{item.Key}值：{item.Value}长度：{dataAsset.achievements.Count}");
            }

            if (item.Key.StartsWith("ApplicationVersion"))
                appVersion = item.Value;

            // The value is parsed as JSON, so it must be the text true or false.
            if (item.Key.StartsWith("useCheatForTest"))
                StaticSettings.UseCheatForTest = JsonConvert.DeserializeObject<bool>(item.Value);
        }
    }

    private void SetQuestList(Dictionary<string, string> data)
    {
        foreach (var item in data)
        {
            if (item.Key.StartsWith("DailyQuestList"))
            {
                // Replaces the quest list, saves it, selects today's quests and refreshes the
                // quest badge, in that order, for every key starting with "DailyQuestList".
                GlobalController.instance.dailyQuest.SetList(JsonConvert.DeserializeObject<List<DailyQuestInfo>>(item.Value));
                GlobalController.instance.dailyQuest.SaveToDefaultPath();

                DailyQuestData.Instance.SetTodayQuests();
                gameSettings.CheckRedQuestButton();
            }
        }
    }

    private void SetStatistics(List<StatisticValue> data)
    {
        // Each statistic is compared by name with every achievement's statisticName, so one
        // statistic can set the points of several achievements; the "level" statistic becomes the
        // rank star count.
        foreach (StatisticValue item in data)
        {
            foreach (AchievementInfo ach in dataAsset.achievements)
            {
                if (ach.statisticName.ToString() == item.StatisticName)
                    ach.currentPoints = item.Value;
            }
            if (item.StatisticName == "level")
                dataAsset.rankStars = item.Value;
        }
    }

    /// <summary>
    /// Copies the got, claimed and watch flags for all three tiers from statusList onto the
    /// catalogue entry with the same index; entries with no status keep their current flags.
    /// </summary>
    private void SetDataToAchievements()
    {
        foreach (AchievementInfo ach in dataAsset.achievements)
        {
            foreach (AchievementStatus item in statusList)
            {
                if (item.achievementIndex == ach.index)
                {
                    ach.t1got = item.t1got;
                    ach.t2got = item.t2got;
                    ach.t3got = item.t3got;
                    ach.t1claimed = item.t1claim;
                    ach.t2claimed = item.t2claim;
                    ach.t3claimed = item.t3claim;
                    ach.t1watch = item.t1watch;
                    ach.t2watch = item.t2watch;
                    ach.t3watch = item.t3watch;
                }
            }
        }
    }

    private void SetUserData(Dictionary<string, UserDataRecord> data)
    {
        // With no stored status, the current statusList and custom data are uploaded as the
        // player's defaults, and the catalogue keeps its flags.
        if (data == null || !data.ContainsKey("AchievementStatus"))
            SetDefaultAchievements();
        else
        {
            foreach (KeyValuePair<string, UserDataRecord> item in data)
            {
                if (item.Key == "AchievementStatus")
                {
                    if (item.Value.Value != null)
                        statusList = JsonConvert.DeserializeObject<List<AchievementStatus>>(item.Value.Value);
                }
                if (item.Key == "CustomAchievementStatus")
                {
                    if (item.Value.Value != null)
                    {
                        GlobalController.instance.achievements.customAchievementData = JsonConvert.DeserializeObject<CustomAchievementData>(item.Value.Value);
                    }

                }
            }

            SetDataToAchievements();
        }

        // Recounting runs only while the "Recounted" key is absent and the server's
        // ApplicationVersion equals the running build; SetRecounted then stores the key, so later
        // logins skip this block.
        if (data == null || !data.ContainsKey("Recounted"))
        {
            recounted = true;
            if (recounted)
            {
                if (appVersion == Application.version)
                {
                    UpgradesData.Instance.RecountUpgrades();
                    SetRecounted();
                }
            }
        }
    }
    private void SetRecounted()
    {
        var request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                {"Recounted",JsonConvert.SerializeObject(recounted) }

            }
        };

        PlayFabClientAPI.UpdateUserData(request,
            result => { MonoDebug.Log("Successfully set need to recount"); },
            error => { MonoDebug.Log(error.GenerateErrorReport()); });
    }
    private void SetDefaultAchievements()
    {
        var request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>()
            {
               {"AchievementStatus",JsonConvert.SerializeObject(statusList) },
               {"CustomAchievementStatus",JsonConvert.SerializeObject(GlobalController.instance.achievements.customAchievementData) }

            }
        };

        PlayFabClientAPI.UpdateUserData(request,
            result => { MonoDebug.Log("Successfully set default achievements"); },
            error => { MonoDebug.Log(error.GenerateErrorReport()); });
    }

    /// <summary>
    /// Copies the three tier sprites and the locked sprite from the image table onto the
    /// achievement with the matching index; these sprites are what CreateNewAchievements puts on
    /// the icons.
    /// </summary>
    private void SetImagesToAchievements()
    {
        foreach (AchievementInfo item in dataAsset.achievements)
        {
            foreach (ImageData data in dataAsset.images.data)
            {
                if (item.index == data.index)
                {
                    item.tier1Image = data.tier1Image;
                    item.tier2Image = data.tier2Image;
                    item.tier3Image = data.tier3Image;
                    item.lockedImage = data.lockedImage;
                }
            }
        }
    }


    public void GetNewAchievements()
    {
        // Does nothing while the slide plane is visible or the panel is already showing, so one
        // reveal cannot overlap another.
        if (slidePlane != null && slidePlane.activeInHierarchy)
            return;
        if (!showingAchievemets)
        {
            CheckNewQuests();

            PlayFabStats.instance.UpdateAchievementStatus();
            newAchievements.Clear();
            iconList.Clear();
            // Checks tiers from highest to lowest and keeps only the highest tier that is reached,
            // not yet watched and not yet claimed. Every reached tier is marked watched, including
            // the lower ones that were skipped. Example: t3got and t2got both unwatched and
            // unclaimed gives [3], and both t3watch and t2watch become true, so silver is never
            // shown later. Tiers 2 and 3 count only when hasTiers is set; tier 1 does not need it.
            foreach (AchievementInfo ach in dataAsset.achievements)
            {
                List<int> tiersInt = new List<int>();
                if (ach.t3got)
                {
                    if (!ach.t3watch && ach.hasTiers)
                    {
                        if (!ach.t3claimed)
                            tiersInt.Add(3);

                        ach.t3watch = true;
                    }
                }
                if (ach.t2got)
                {
                    if (!ach.t2watch && ach.hasTiers)
                    {
                        if (!ach.t2claimed)
                        {
                            if (!tiersInt.Contains(3))
                                tiersInt.Add(2);
                        }
                        ach.t2watch = true;
                    }
                }
                if (ach.t1got)
                {
                    if (!ach.t1watch)
                    {
                        if (!ach.t1claimed)
                        {
                            if (!tiersInt.Contains(3) && !tiersInt.Contains(2))
                                tiersInt.Add(1);
                        }
                        ach.t1watch = true;
                    }
                }
                if (tiersInt.Count > 0)
                    newAchievements.Add(ach, tiersInt);
            }
            // The achievement data is sent to PlayFabStats only when something new was found,
            // after the watch flags were set above.
            if (newAchievements.Count > 0)
            {
                newAch = true;
                CreateNewAchievements();
                PlayFabStats.instance.SetUserAchievementData();
            }
            else
                newAch = false;
            ShowNewAchievements();
        }
    }

    void CreateNewAchievements()
    {
        // The counter runs across all achievements, so icons get the consecutive keys 1, 2, 3 ...
        // that iconList and the show and hide loops rely on.
        int i = 0;
        foreach (var newAch in newAchievements)
        {
            if (newAch.Value.Contains(1))
            {
                i++;
                CreateIconObj(bronze, newAch.Key.tier1Image, i, newAch.Key.nameToDisplay);
            }
            if (newAch.Value.Contains(2))
            {
                i++;
                CreateIconObj(silver, newAch.Key.tier2Image, i, newAch.Key.nameToDisplay);
            }
            if (newAch.Value.Contains(3))
            {
                i++;
                CreateIconObj(gold, newAch.Key.tier3Image, i, newAch.Key.nameToDisplay);
            }
        }
    }

    void CreateIconObj(GameObject prefab, Sprite iconImage, int num, string name)
    {
        GameObject iconHold;
        // Icons past maxIconsOnLayout are dropped and never enter iconList. Example: with a limit
        // of 4 and 6 new tiers, only the first 4 are shown.
        if (num <= maxIconsOnLayout)
        {
            if (!achLayout.gameObject.activeSelf)
            {
                achLayout.gameObject.SetActive(true);
            }
            iconHold = Instantiate(iconHolder, achLayout);
            iconHold.transform.localScale = Vector3.one;
        }
        else
            return;
        GameObject icon = Instantiate(prefab);
        AchievementIcon aIcon = icon.GetComponent<AchievementIcon>();
        // Parented with worldPositionStays false so the icon takes the holder's local layout, and
        // kept inactive until the coroutine reveals it.
        aIcon.transform.SetParent(iconHold.transform, false);
        aIcon.SetImage(iconImage, name);
        aIcon.gameObject.SetActive(false);
        iconList.Add(num, aIcon.gameObject);
    }

    void ShowNewAchievements()
    {
        if (newAch || newQuests)
        {
            // The top padding depends on whether one row or two rows (achievements and quests)
            // will be visible.
            if (newAch && newQuests)
                vertGroup.padding.top = twoPadding;
            else
                vertGroup.padding.top = onePadding;

            showingAchievemets = true;
            newAchPanel.gameObject.SetActive(true);
            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].color = new Color(1, 1, 1, 0);
                tapeS[i].Animate(panelAnimTime, () => { tapeS[i].color = Color.white; }, null);
            }
            // Once the panel has faded in to 80% alpha, the icon reveal starts and the quest icons
            // are created.
            newAchPanel.Animate(panelAnimTime, () => { newAchPanel.color = new Color(1, 1, 1, 0.8f); }, () => { StartCoroutine(_ShowNewAchievements()); ShowNewQuests(); });
        }

    }

    IEnumerator _ShowNewAchievements()
    {

        // Activates icons in key order with a real-time delay of waitBetween each, so the timing
        // is not affected by Time.timeScale.
        for (int i = 1; i <= iconList.Count; i++)
        {
            iconList[i].SetActive(true);
            yield return new WaitForSecondsRealtime(waitBetween);
        }
        // A panel with only quests stays up 2 seconds after the last icon; otherwise it stays 1
        // second.
        if (!newAch && newQuests)
            yield return new WaitForSecondsRealtime(2);
        else
            yield return new WaitForSecondsRealtime(1);

        HideAchievements();
        HideQuests();
    }

    /// <summary>
    /// Sets newQuests from the quests achieved by CheckQuests and shows the quest row if there are
    /// any.
    /// </summary>
    void CheckNewQuests()
    {
        GlobalController.instance.dailyQuest.CheckQuests();

        if (GlobalController.instance.dailyQuest.achievedQuests.Count > 0)
        {
            newQuests = true;
            questLayout.gameObject.SetActive(true);
        }
        else
            newQuests = false;
    }
    void ShowNewQuests()
    {
        foreach (DailyQuestInfo achQuest in GlobalController.instance.dailyQuest.achievedQuests)
        {
            // Only daily quests not yet shown get an icon, and each is marked shown so it is not
            // repeated on the next run.
            if (!achQuest.IsShown() && achQuest.isDaily())
            {
                GameObject icon = Instantiate(questIcon, questLayout.gameObject.transform);
                icon.GetComponent<AchievementIcon>().SetImage(achQuest.icon, achQuest.desc);
                achQuest.SetShown();
            }
        }

        questLayout.padding.left = 1;
        questLayout.padding.left = 0;
    }
    void HideQuests()
    {
        foreach (AchievementIcon icon in questLayout.GetComponentsInChildren<AchievementIcon>())
            AnimateHideIcon(icon.gameObject);
    }

    /// <summary>
    /// Shrinks every icon, fades the tape strips and the panel, and only when the panel fade
    /// completes resets the state that lets GetNewAchievements run again.
    /// </summary>
    void HideAchievements()
    {
        for (int i = 1; i <= iconList.Count; i++)
            AnimateHideIcon(iconList[i]);
        for (int i = 0; i < tapeS.Length; i++)
        {
            tapeS[i].Animate(panelAnimTime, 0.5f, () => { tapeS[i].color = new Color(1, 1, 1, 0); }, null);
        }

        newAchPanel.Animate(panelAnimTime, 0.5f, () => { newAchPanel.color = new Color(1, 1, 1, 0); }, () =>
        {
            redButton.SetActive(true);
            gameSettings.CheckRedQuestButton();
            newAchPanel.gameObject.SetActive(false);
            // Destroying the children clears both rows for the next run; the layout roots
            // themselves are kept.
            DestroyChildren(achLayout.GetComponentsInChildren<Transform>());
            DestroyChildren(questLayout.GetComponentsInChildren<Transform>());
            showingAchievemets = false;
            SetLayouts(false);
            Ragdoll.Offers.CustomOffer.instance?.ShowRentAndRate();
        });
    }

    void AnimateHideIcon(GameObject go)
    {
        // The Animator is turned off before SLayout starts scaling the icon down.
        go.GetComponent<Animator>().enabled = false;
        ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < pss.Length; i++)
        {
            ParticleSystem ps = pss[i];
            {
                float startScale = ps.transform.localScale.x;
                // Each particle system shrinks to zero over 0.5 seconds on this object's layout,
                // while the icon's own SLayout scales it to zero and destroys it when done.
                layout.AnimateCustom(0.5f, t =>
                {
                    float scale = Mathf.Lerp(startScale, 0, t);
                    ps.transform.localScale = new Vector3(scale, scale, scale);
                }, null);
            }
        }
        SLayout sl = go.GetComponent<SLayout>();
        sl.Animate(0.5f, () => sl.scale = 0, () => Destroy(go));
    }

    /// <summary>
    /// GetComponentsInChildren puts the parent's own Transform at index 0, so skipping it destroys
    /// only the descendants and keeps the container.
    /// </summary>
    void DestroyChildren(Transform[] array)
    {
        for (int i = 0; i < array.Length; i++)
            if (i != 0)
                Destroy(array[i].gameObject);
    }

    void SetLayouts(bool b)
    {
        achLayout.gameObject.SetActive(b);
        questLayout.gameObject.SetActive(b);
    }

    void CreateAchJsonFile(AchievementInfo ach)
    {
        string path = Application.persistentDataPath;
        if (!File.Exists(path + "/" + ach.nameToDisplay + ".json"))
        {
            string jsonString = JsonConvert.SerializeObject(ach);
            File.WriteAllText(path + "/" + ach.nameToDisplay + ".json", jsonString);
        }
    }


    #endregion



    #region 读取远端文件
    /// <summary>
    /// Copies a bundled file from streaming assets into persistent storage: 0 selects the
    /// achievement list and 1 the daily quest list. If a load path is given, it calls
    /// GetAchievementListInfo again once the copy has finished or failed.
    /// </summary>
    IEnumerator StartDownLoadResources(int i, string loadPath = null)
    {
        //开始读取文件
        string resourcesName = null;
        string savePath = null;
        if (i == 0)
        {
            resourcesName = "AchievementInfoData.json";
            savePath = Application.persistentDataPath + "/AchievementLists";
        }
        else if (i == 1)
        {
            resourcesName = "dailyQuestList.json";
            savePath = Application.persistentDataPath + "/DailyQuests";
        }

        string http_path = Application.streamingAssetsPath + "/DataInfo/" + resourcesName;

        WWW wwwDownload = new WWW(http_path);
        Debug.Log($"lordetec--开始加载资源的路径是：{http_path}");
        yield return wwwDownload;//开始加载文件
        //如果文件下载完成并且没有出错
        if (wwwDownload.isDone && wwwDownload.error == null)
        {
            byte[] assetbundlesInfo = wwwDownload.bytes;//把下载的字节信息传给字节数组
            int assetbundlesInfoLength = assetbundlesInfo.Length;

            Debug.Log($"lordetec--开始保存加载资源的路径是：{savePath}");
            CreateassetbundleFile(savePath, resourcesName, assetbundlesInfo, assetbundlesInfoLength);//在相应的文件夹下新建文件，并写入文件
        }
        else
        {
            Debug.Log("lordetec--哎呀本地资源加载失败");
        }
        // By now the "IsFirstLoad" key is set, so this call takes the load branch instead of
        // starting another download.
        if (loadPath != null)
            GetAchievementListInfo(loadPath);
    }


    //这里 是新的加载和保存方式
    void CreateassetbundleFile(string path, string name, byte[] info, int length)
    {
        Directory.CreateDirectory(path + "/");//如果文件夹不存在就新建一个文件夹
        FileInfo file = new FileInfo(path + "//" + name);//读取文件路径
        // An existing file is never overwritten, so a catalogue already saved from title data
        // takes priority over the bundled copy.
        if (!file.Exists)//如果文件不存在
        {
            Stream stream = file.Create();
            stream.Write(info, 0, length);//根据获取的数据长度写入数据
            stream.Close();//关闭
            stream.Dispose();//释放
        }
    }
    #endregion

    #region  读取本地文件
    //把成就数据保存为json文件
    void SaveAchievementToJSON(string path, byte[] info, int length)
    {
        string str = Encoding.Default.GetString(info, 0, length);
        Directory.CreateDirectory(Application.persistentDataPath + "/AchievementLists/");
        File.WriteAllText(path, JsonConvert.SerializeObject(str, Formatting.Indented));
    }
    void SaveAchievementToJSON(string path, List<AchievementInfo> achievementInfos)//把 获取的数据 保存为json
    {
        Debug.Log($"lordetec--AchievementList--SaveAchievementtoJson保存成就");
        Directory.CreateDirectory(Application.persistentDataPath + "/AchievementLists/");
        File.WriteAllText(path, JsonConvert.SerializeObject(achievementInfos, Formatting.Indented));

    }

    /// <summary>
    /// If the file is missing, the list stays as it was (empty when called from
    /// GetAchievementListInfo), and the caller then does nothing.
    /// </summary>
    void LoadAchievementFromJSON(string path)
    {
        Debug.Log("lordetec--AchievementList--LoadAchievementFromJSON");
        if (File.Exists(path))
        {
            //读取成就的数据，存到achievementlistdata.achievements里

            dataAsset.achievements = JsonConvert.DeserializeObject<List<AchievementInfo>>(File.ReadAllText(path));
            MonoDebug.Log("Achievement list loaded");
        }
    }



    /// <summary>
    /// Offline fallback for the catalogue. On the very first run it only starts the copy coroutines
    /// and returns; the achievement coroutine calls back here when done. Afterwards it loads the
    /// saved list and runs the same steps as the online path.
    /// </summary>
    public void GetAchievementListInfo(string path)
    {

        //当加载ass包文件的时候，如果没有成就数据，就加载一次
        if (!PlayerPrefs.HasKey("IsFirstLoad"))
        {
            StartCoroutine(this.StartDownLoadResources(1));
            // The key is set before the coroutines can resume, so the callback from
            // StartDownLoadResources cannot start the copy again.
            PlayerPrefs.SetInt("IsFirstLoad", 1);
            StartCoroutine(this.StartDownLoadResources(0, path));
            return;
        }
        Debug.Log($"lordetec--AchievementList--GetAchievementListInfo:{path}数据是否为空{dataAsset == null}成就是否为空{dataAsset.achievements == null}");
        //加载成就字典前先clear一下,比如退出账号的时候，成就字典需要清理一次。
        dataAsset.achievements.Clear();

        LoadAchievementFromJSON (path);//读取成就信息

        if (dataAsset.achievements.Count > 0)
        {
            PlayFabLogin pLog = FindObjectOfType<PlayFabLogin>();
            SetImagesToAchievements();
            if (PlayerGlobalSettings.Instance.TutorialsFinished >= 2 && pLog != null)
            {

                pLog.SetMpButton(true);

            }
            FindObjectOfType<GameSettingsMenu>().CheckRedButton();
            if (PlayFabStats.instance.GetStatistic(StatName.testXP) == 0 && PlayerGlobalSettings.Instance.TutorialsFinished == 1)
            {
                PlayFabStats.instance.SetTutorialAchievement(1, true);
                PlayFabStats.instance.UploadStat(StatName.testXP);
            }
            GetNewAchievements();

        }

    }
    #endregion
}
