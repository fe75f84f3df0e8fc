/*
 * Holds the player's settings and progress and saves them as indented JSON in settings.json in
 * persistent data. Newtonsoft serializes the private [JsonProperty] fields; the public wrapper
 * properties are [JsonIgnore], so each value is written once, and the other [JsonIgnore] fields
 * last only for the session. Load runs from Awake: it either writes the file from in-code defaults
 * or fills this object from it, then applies the GDPR rule and caches the selected character. Each
 * character lookup rebuilds the full character list through LoadManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

public class PlayerGlobalSettings : ScriptableObject
{

    private static PlayerGlobalSettings _instance;

    [JsonProperty]
    private int points = 500;
    [JsonProperty]
    private int energy = 5;

    [JsonProperty]
    private int souls;

    /// <summary>
    /// MaxValue is the default; the TimeEnergy getter replaces only a MinValue value.
    /// </summary>
    [JsonProperty]
    private DateTime timeEnergy = DateTime.MaxValue;
    [JsonProperty]
    private bool sound = true;
    [JsonProperty]
    private bool music = true;
    [JsonProperty]
    private bool vibro = true;
    [JsonProperty]
    private List<int> openedPacks;
    [JsonProperty]
    private int controlsType;
    [JsonProperty]
    private int tutorialsFinished;
    [JsonProperty]
    private int customMenu;
    [JsonProperty]
    private bool noAds;
    [JsonProperty]
    private int winCountForAds;
    [JsonProperty]
    private int winCountForAdsPvP;

    [JsonProperty]
    private bool premium;
    [JsonProperty]
    private DateTime premiumTime = DateTime.MinValue;
    [JsonProperty]
    private bool gdpr;



    [JsonProperty]
    private int EnteringInMenuCount;
    [JsonProperty]
    private DateTime StarterPackStart;
    [JsonProperty]
    private bool isStarterShowed;
    [JsonProperty]
    private bool isStarterPurchased;

    [JsonProperty]
    private bool isMasterPurchased;
    [JsonProperty]
    private DateTime MasterPackStart;
    [JsonProperty]
    private bool isMasterShowed;

    [JsonProperty]
    private DateTime VIPPackStart;
    
    [JsonProperty] private DateTime firstPlay;
    [JsonProperty] private bool firstPlayDateSaved;
    
    [JsonProperty] private bool ShowMasterBannerFirstTimeOnGO;

    [JsonProperty] private bool rateFirstTimeShowed;
    [JsonProperty] private int winCountForStarterPack;

    /// <summary>
    /// These lists are created up front, so a fresh instance returns empty lists; openedPacks is
    /// instead created lazily by OpenedPacks.
    /// </summary>
    [JsonProperty] private List<string> easyLevelsPlays = new List<string>();
        [JsonProperty] private List<string> levelsPlays = new List<string>();

        /// <summary>
        /// Returns the assigned instance, or else the first loaded PlayerGlobalSettings found by
        /// FindObjectOfType, or null if none is loaded. Unity's overloaded null check also treats a
        /// destroyed instance as missing and runs the search again.
        /// </summary>
        [JsonIgnore]
    public static PlayerGlobalSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                // No instance, try to find it on the scene
                _instance = FindObjectOfType<PlayerGlobalSettings>();
            }
            return _instance;
        }
        set { _instance = value; }
    }


    /// <summary>
    /// Notifications are saved with the rest of the settings. The [JsonIgnore] fields below, such
    /// as matchData, pvpPlayedLevels and botLevel, start empty with each new instance.
    /// </summary>
    [JsonProperty]
    public List<NotificationSettings> notifications = new List<NotificationSettings>();
    [JsonIgnore]
    public Dictionary<int, int> matchData = new Dictionary<int, int>();

    [JsonIgnore]
    public List<int> pvpPlayedLevels = new List<int>();

    [JsonIgnore]
    public int matchPoints;

    [JsonIgnore]
    public string lastLevel;

    [JsonIgnore]
    public int botLevel;

    [JsonIgnore]
    public bool isFromPvp;

    [JsonIgnore]
    public int Points
    {
        get => points;
        set
        {
            points = value;
        }
    }

    [JsonIgnore]
    public int Energy
    {
        get => energy;
        // Negative values are clamped to zero: setting Energy to -3 stores 0. There is no upper
        // limit.
        set
        {
            if (value < 0)
            {
                energy = 0;
                return;
            }
            energy = value;

        }
    }

    [JsonIgnore]
    public int Souls
    {
        get => souls;
        set
        {
            souls = value;
            
        }
    }

    [JsonIgnore]
    public DateTime TimeEnergy
    {
        // A stored MinValue counts as unset. It is replaced with the current local time and saved
        // at once, so this read can write settings.json.
        get
        {
            if (timeEnergy == DateTime.MinValue)
            {
                timeEnergy = DateTime.Now;
                SaveToDefaultPath();
                return timeEnergy;
            }
            return timeEnergy;
        }
        set
        {
            timeEnergy = value;
        }
    } 

    [JsonIgnore]
    public List<int> OpenedPacks
    {
        get
        {
            // Creates the list on demand so callers can add packs without a null check, even after
            // JSON has left the field null.
            if(openedPacks == null)
            {
                openedPacks = new List<int>();
            }
            return openedPacks;
        }
        set
        {
            openedPacks = value;
        }
    }

    [JsonIgnore]
    public int ControlsType
    {
        get => controlsType;
        set
        {
            controlsType = value;

        }
    }


    [JsonIgnore]
    public bool Sound
    {
        get => sound;
        set
        {
            sound = value;
        }
    }

    [JsonIgnore]
    public bool Music
    {
        get => music;
        set
        {   
            music = value;
        }
    }

    [JsonIgnore]
    public bool Vibro
    {
        get => vibro;
        set
        {   
            vibro = value;
        }
    }

    [JsonIgnore]
    public int TutorialsFinished
    {
        get => tutorialsFinished;
        set
        {  
            tutorialsFinished = value;
        }
    }

    [JsonIgnore]
    public int CustomMenu
    {
        get => customMenu;
        set
        {
            customMenu = value;
        }
    } 

    [JsonIgnore]
    public bool NoAds
    {
        get => noAds;
        set
        {
            noAds = value;
        }
    }

    [JsonIgnore]
    public int WinCountForAds
    {
        get => winCountForAds;
        set
        {
            winCountForAds = value;
        }
    }

    [JsonIgnore]
    public int WinCountForAdsPvP
    {
        get => winCountForAdsPvP;
        set
        {
            winCountForAdsPvP = value;
        }
    }


    [JsonIgnore]
    public bool Premium
    {
        get => premium;
        set
        {
            premium = value;
        }
    }

    [JsonIgnore]
    public DateTime PremiumTime
    {
        get => premiumTime;
        set
        {
            premiumTime = value;
        }
    }

    [JsonIgnore]
    public bool Gdpr
    {
        get => gdpr;
        set
        {
            gdpr = value;
        }
    }

    #region SellPacks

    [JsonIgnore]
    public int enteringInMenuCount
    {
        get => EnteringInMenuCount;
        set
        {
            EnteringInMenuCount = value;
        }
    }

    [JsonIgnore]
    public DateTime starterPackStart
    {
        get => StarterPackStart;
        set
        {
            StarterPackStart = value;
        }
    }

    [JsonIgnore]
    public bool IsStarterShowed
    {
        get => isStarterShowed;
        set
        {
            isStarterShowed = value;
        }
    }

    [JsonIgnore]
    public bool IsStarterPurchased
    {
        get => isStarterPurchased;
        set
        {
            isStarterPurchased = value;
        }
    }

    [JsonIgnore]
    public bool IsMasterPurchased
    {
        get => isMasterPurchased;
        set
        {
            isMasterPurchased = value;
        }
    }

    [JsonIgnore]
    public DateTime masterPackStart
    {
        get => MasterPackStart;
        set
        {
            MasterPackStart = value;
        }
    }

    [JsonIgnore]
    public bool IsMasterShowed
    {
        get => isMasterShowed;
        set
        {
            isMasterShowed = value;
        }
    }

    [JsonIgnore]
    public DateTime vIPPackStart
    {
        get => VIPPackStart;
        set
        {
            VIPPackStart = value;
        }
    }

    [JsonIgnore]
    public DateTime FirstPlay
    {
        get => firstPlay;
        set
        {
            firstPlay = value;
        }
    }

    [JsonIgnore]
    public bool FirstPlayDateSaved
    {
        get => firstPlayDateSaved;
        set
        {
            firstPlayDateSaved = value;
        }
    }


    [JsonIgnore]
    public bool showMasterBannerFirstTimeOnGO
    {
        get => ShowMasterBannerFirstTimeOnGO;
        set
        {
            ShowMasterBannerFirstTimeOnGO = value;
        }
    }

    [JsonIgnore]
    public bool RateFirstTimeShowed
    {
        get => rateFirstTimeShowed;
        set
        {
            rateFirstTimeShowed = value;
        }
    }   
    
    [JsonIgnore]
    public int WinCountForStarterPack
    {
        get => winCountForStarterPack;
        set
        {
            winCountForStarterPack = value;
        }
    }

    [JsonIgnore]
    public List<string> EasyLevelsPlays
    {
        get => easyLevelsPlays;
        set
        {
            easyLevelsPlays = value;
        }
    }    
    
    [JsonIgnore]
    public List<string> LevelsPlays
    {
        get => levelsPlays;
        set
        {
            levelsPlays = value;
        }
    }

    #endregion

    /// <summary>
    /// PopulateObject writes into this existing object, so keys missing from the file keep their
    /// current values, such as 500 points and 5 energy on a fresh instance.
    /// </summary>
    public void LoadFromJSON(string path)
    {
        JsonConvert.PopulateObject(File.ReadAllText(path), this);
        MonoDebug.Log("Player Settings loaded", true);
    }

    public void SaveToJSON(string path)
    {
        GGManager.Log("Saving game settings to " + path);
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public void SaveToDefaultPath()
    {
        GGManager.Log("SaveToDefaultPath");
        SaveToJSON(Application.persistentDataPath + "/" + "settings" + ".json");
    }

    public void Load()
    {
        // On the first run no file exists, so the current in-code defaults are written instead of
        // loaded.
        if (!File.Exists(Application.persistentDataPath + "/" + "settings" + ".json"))
        {
            File.WriteAllText(Application.persistentDataPath + "/" + "settings" + ".json", JsonConvert.SerializeObject(this,Formatting.Indented));
        }
        else
        {
            LoadFromJSON(Application.persistentDataPath + "/" + "settings" + ".json");
        }

      

        // Sets the GDPR flag once customMenu is at least 5 and tutorialsFinished at least 2: 5 and
        // 2 qualify, but 4 and 3 do not. Saving it means later loads skip this check.
        if (customMenu >=5 && tutorialsFinished >= 2 && !gdpr)
        {
          
            Gdpr = true;
            SaveToDefaultPath();
        }
        LoadSelectedCharacter();
    }

    /// <summary>
    /// Unity calls Awake when the asset instance is created or loaded, so the settings are read
    /// from disk as soon as the instance exists.
    /// </summary>
    void Awake()
    {
        Load();
    }

    /// <summary>
    /// Selected character cached by LoadSelectedCharacter and read by GetCurrentType.
    /// </summary>
    [JsonIgnore]
    CharacterObject currentData;

    internal void LoadSelectedCharacter()
    {
        // Takes the first character that is both unlocked and selected. If none is, currentData
        // stays null and GetCurrentType falls back to Man.
        currentData = DataSet().Find(a => a.isUnlocked && a.isSelected);
        
    }

    internal CharacterObject GetCharacterByType(HeroType _heroType)
    {
        return DataSet().Find(a => a.characterType == _heroType);
    }

    /// <summary>
    /// Builds a new list with one entry per HeroType value, in enum order, and loads each one from
    /// the character path by its type name. The instance created for loading gets HideAndDontSave.
    /// Every lookup method calls this, so each call loads all characters again.
    /// </summary>
    List<CharacterObject> DataSet()
    {
        List<CharacterObject> result = new List<CharacterObject>();
        


        var path = PathManager.GetCharacterPath();

        foreach (var t in (HeroType[])Enum.GetValues(typeof(HeroType)))
        {
            var customName = t.ToString();

            var newCharacter = CreateInstance<CharacterObject>();
            newCharacter.characterType = t;

            result.Add(LoadManager.Load<CharacterObject>(newCharacter, customName, path));

            newCharacter.hideFlags = HideFlags.HideAndDontSave;
        }

        return result;
    }

    internal HeroType GetCurrentType()
    {
        if (currentData == null)
        {
            return HeroType.Man;
        }

        return currentData.characterType; ;
    }

    /// <summary>
    /// Matches GetName() against the current type's name rather than comparing characterType, and
    /// returns null if no name matches.
    /// </summary>
    internal CharacterObject GetCurrentObject()
    {
        return DataSet().Find(o => o.GetName() == GetCurrentType().ToString());
    }

    /// <summary>
    /// Expects the list to hold an entry for hero; otherwise Find returns null and reading isGirl
    /// throws.
    /// </summary>
    internal bool IsGirl(HeroType hero)
    {
        return DataSet().Find(a => a.characterType == hero).isGirl;
    }
}
