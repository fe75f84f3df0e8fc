/*
 * Matchmakes a two-player Photon game from the menu, and falls back to an offline bot match when
 * it cannot. Start resets match data and then either resumes connecting or waits for
 * LevelManager.onPlayGame to call StartGame; indices 2 and 5 go online, and any other index loads
 * a single-player level. Connect leads through OnConnectedToMaster to JoinRandomRoom, and
 * OnJoinRandomFailed creates a room instead. Once in a room, each client broadcasts its upgrades,
 * SetUpgradeSettings and SetReceived count the acknowledgements, and the master loads the arena
 * scene, which AutomaticallySyncScene carries to the other client. Update's wait timer together
 * with OnDisconnected turns a search that takes too long into a bot game.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI.Extensions.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

public class Launcher : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Used both as the capacity of a created room and, in Update, as the head count below which
    /// the search timer keeps running.
    /// </summary>
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players and so new room will be created")]
    private byte MaxPlayersPerRoom = 2;

    public ServerSettings settings;

    private PhotonView pView;

    /// <summary>
    /// Set by Connect; OnConnectedToMaster joins a room only while this is true, so reaching the
    /// master server before Connect has run starts no matchmaking.
    /// </summary>
    private bool isConnecting;

    /// <summary>
    /// Seconds spent connected with fewer than MaxPlayersPerRoom players; OnConnectedToMaster
    /// resets it to zero.
    /// </summary>
    private float timeToLoadSingle;

    /// <summary>
    /// Becomes true when Update gives up waiting and disconnects, and OnDisconnected then starts a
    /// bot game. Nothing here resets it, so the timeout fires at most once per Launcher.
    /// </summary>
    private bool afterTimeOutSingle;

    /// <summary>
    /// Set by BackButton so that the disconnect it causes returns to the menu instead of falling
    /// back to a bot game.
    /// </summary>
    private bool backPressed;

    /// <summary>
    /// Counts SetReceived calls in the current room; OnPlayerLeftRoom resets it.
    /// </summary>
    private int upgradesReceived;

    void Awake()
    {
        // Lets the master's PhotonNetwork.LoadLevel in LoadArena move every client in the room to
        // the same scene.
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    void Start()
    {
        this.pView = GetComponent<PhotonView>();
        // Clears the previous match's points, data and played levels before a new match is
        // arranged.
        PlayerGlobalSettings.Instance.matchPoints = 0;
        PlayerGlobalSettings.Instance.matchData.Clear();
        PlayerGlobalSettings.Instance.pvpPlayedLevels.Clear();
        if (PhotonNetwork.IsConnected)
        {
            // Still in the room of a finished match: the room is closed so nobody matches into it,
            // then left, and OnLeftRoom calls Connect to search again.
            if (PhotonNetwork.InRoom)
            {
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
                PhotonNetwork.LeaveRoom();
            }
            else
            {
                Connect();
            }
        }
        else if (!PhotonNetwork.IsConnected && PlayerGlobalSettings.Instance.isFromPvp)
        {
            // Not connected, but isFromPvp is set (by SetReceived or by the offline bot fallback),
            // so the search starts again at once.
            Connect();
        }
        else
        {
            // Otherwise Start waits for the menu to pick a mode; OnDestroy removes this handler.
            LevelManager.onPlayGame += this.StartGame;
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so this also covers instances
        // that took the connect branches in Start.
        if (LevelManager.onPlayGame != null)
        {
            LevelManager.onPlayGame -= this.StartGame;
        }
    }

    void StartGame(int _index)
    {
        // Index 2 is an online match against people and 5 an online match flagged as a bot game;
        // both reset the ad win count and connect.
        if (_index == 2)
        {
            Ragdoll.Settings.StaticSettings.IsThisGameThisBot = false;
            PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
            Connect();
        }
        else if (_index == 5)
        {
            Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
            PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
            Connect();
        }
        else
        {
            // Any other index, including the 1 passed by the offline fallbacks, loads a
            // single-player level after a delay.
            PlayerGlobalSettings.Instance.isFromPvp = false;
            if (Ragdoll.Upgrades.UpgradesData.Instance != null)
                Ragdoll.Upgrades.UpgradesData.Instance.SetBotUpgrades();
            StartCoroutine(LoadSingle());
        }
    }

    public void Connect()
    {
        // check internet
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // No internet, so a bot game is played instead. StartGame(1) clears isFromPvp but only
            // starts the LoadSingle coroutine, which yields before loading, so setting isFromPvp
            // afterwards still takes effect before the scene changes.
            Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
            Ragdoll.Settings.StaticSettings.botCount = 1;
            BotSkinManager.SetRandomBotObject();
            StartGame(1);
            PlayerGlobalSettings.Instance.isFromPvp = true;
            return;
        }

        this.isConnecting = true;
        if (PhotonNetwork.IsConnected)
        {
            // Already connected: in the lobby, a random room is joined now; otherwise only
            // isConnecting is set, for OnConnectedToMaster to act on.
            PhotonNetwork.IsMessageQueueRunning = true;
            if (PhotonNetwork.InLobby)
            {
                PhotonNetwork.JoinRandomRoom();
                return;
            }
        }
        else
        {
            // Photon pairs only clients with the same GameVersion, so both the multiplayer version
            // setting and the app version must agree; they are joined with no separator, e.g. "3"
            // + "1.2.0" gives "31.2.0".
            PhotonNetwork.GameVersion = GlobalController.instance.gameSettings.OverallMultiVersion + Application.version;
            settings.AppSettings.AppVersion = PhotonNetwork.GameVersion;
            PhotonNetwork.UseRpcMonoBehaviourCache = true;
            PhotonNetwork.ConnectUsingSettings();
        }
    }

    public override void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnConnectedToMaster()
    {
        if (this.isConnecting)
        {
            // Applies the configured keep-alive and, optionally, the send and serialization rates
            // before the first room join.
            PhotonNetwork.KeepAliveInBackground = GlobalController.instance.gameSettings.photonTimeOut;
            if (GlobalController.instance.gameSettings.changeRate)
            {
                PhotonNetwork.SendRate = GlobalController.instance.gameSettings.sendRate;
                PhotonNetwork.SerializationRate = GlobalController.instance.gameSettings.sendRateOnSerialize;
            }
            PhotonNetwork.JoinRandomRoom();
        }
        // Runs on every arrival at the master server, including after leaving a room, so the
        // single-player wait timer restarts for each search.
        this.timeToLoadSingle = 0f;
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        MonoDebug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one");
        // No open room to join: a room is created with a null name, which Photon replaces with a
        // generated one, and capped at MaxPlayersPerRoom.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayersPerRoom }, null);
    }

    public override void OnLeftRoom()
    {
        Connect();
    }

    public override void OnJoinedRoom()
    {
        // Announces this player's hero to everyone, buffered so that a player joining later still
        // receives it.
        AvatarManager manager = FindObjectOfType<AvatarManager>();
        PhotonView.Get(manager).RPC("SetAvatar", RpcTarget.AllBuffered, PhotonNetwork.LocalPlayer.ActorNumber, manager.GetHeroType().ToString());
        // The joiner that brings the count to two closes the room; the master does the same in
        // OnPlayerEnteredRoom.
        if (PhotonNetwork.PlayerList.Length == 2)
        {
            this.SetMPSettings();
        }

        // Each client sends its own upgrades, buffered and tagged with its actor number so that
        // receivers can skip their own.
        string data = JsonConvert.SerializeObject(Ragdoll.Upgrades.UpgradesData.Instance.localPlayer);
        pView.RPC("SetUpgradeSettings", RpcTarget.AllBuffered, data, PhotonNetwork.LocalPlayer.ActorNumber);
    }

    public override void OnPlayerEnteredRoom(Player otherPlayer)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            this.SetMPSettings();
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // Stops a pending LoadArena and clears the count so the next room starts from zero;
        // leaving then makes OnLeftRoom search again.
        StopAllCoroutines();
        upgradesReceived = 0;
        FindObjectOfType<AvatarManager>().DisableAvatars();
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
        PhotonNetwork.LeaveRoom();
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.LogError("Disconnect cause: " + cause);
        // A back-button disconnect or a client timeout goes to the menu; a disconnect made by
        // Update's wait timeout becomes a bot game, as in Connect's offline branch; other causes
        // do nothing here.
        if (backPressed || cause == DisconnectCause.ClientTimeout)
        {
            SceneManager.LoadScene("Menu");
        }
        else if (afterTimeOutSingle)
        {
            Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
            Ragdoll.Settings.StaticSettings.botCount = 1;
            BotSkinManager.SetRandomBotObject();
            StartGame(1);
            PlayerGlobalSettings.Instance.isFromPvp = true;
        }
    }

    IEnumerator LoadSingle()
    {
        Project.SceneManager.SceneManager sceneManager = new Project.SceneManager.SceneManager();
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);
        //load yo pve
        string levelName = sceneManager.GetLevel();
        Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
        SceneManager.LoadScene(levelName);
    }

    IEnumerator LoadArena()
    {
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);
        int indexLvl = 0;
        // With random set, any entry of pvpLevels.sceneNames may be picked (Random.Range excludes
        // its int upper bound); otherwise the first scene loads.
        if (GlobalController.instance.gameSettings.pvpLevels.random)
        {
            indexLvl = Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
        }

        PhotonNetwork.LoadLevel(GlobalController.instance.gameSettings.pvpLevels.sceneNames[indexLvl]);

    }

    public void BackButton()
    {
        LevelManager _level = FindObjectOfType<LevelManager>();
        // Connected: Cansel(false) is called and the client disconnects, and backPressed makes
        // OnDisconnected load the menu. Offline: Cansel(true) is called, or the menu loads when
        // there is no LevelManager.
        if (PhotonNetwork.IsConnected)
        {
            if (_level != null)
            {
                _level.Cansel(false);
            }
            backPressed = true;
            PhotonNetwork.Disconnect();
        }
        else
        {
            if (_level != null)
            {
                _level.Cansel(true);
            }
            else
            {
                SceneManager.LoadScene("Menu");
            }
        }
    }

    [PunRPC]
    void SetUpgradeSettings(string json, int id)
    {
        // Only the other player's upgrades are stored, but every received call, own or not, is
        // acknowledged to all clients through SetReceived.
        if (!GlobalController.instance.IsLocal(id))
        {
            Ragdoll.Upgrades.UpgradesData.Instance.SetOtherMultiUpgrades(JsonConvert.DeserializeObject<Ragdoll.Upgrades.UpgradesList>(json));
        }
        photonView.RPC("SetReceived", RpcTarget.AllBuffered);
    }

    [PunRPC]
    void SetReceived()
    {
        PlayerGlobalSettings.Instance.isFromPvp = true;
        Ragdoll.Settings.StaticSettings.IsThisGameThisBot = false;

        // Each client acknowledges the upgrade data of both players, so counts keep rising past 2.
        // Only the exact value 2 starts the arena load, and only on the master, so it starts once
        // per room. A master alone reaches 1 from its own data, and the second count comes from
        // traffic set off by the other player's join.
        upgradesReceived++;

        if (upgradesReceived == 2 && PhotonNetwork.IsMasterClient)
        {
            StartCoroutine(LoadArena());

        }
    }

    void SetMPSettings()
    {
        // set up room settings
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;
    }

    void Update()
    {
        // Time accrues only while connected and short of a full room; at the configured limit a
        // single disconnect is made and OnDisconnected takes over.
        if (PhotonNetwork.IsConnected && PhotonNetwork.PlayerList.Length < MaxPlayersPerRoom)
        {
            timeToLoadSingle += Time.deltaTime;
        }
        if (timeToLoadSingle >= GlobalController.instance.gameSettings.timeToLoadSingle && !afterTimeOutSingle)
        {
            if (PhotonNetwork.IsConnected)
            {
                afterTimeOutSingle = true;
                PhotonNetwork.Disconnect();
            }
        }
    }

    public override void OnEnable()
    {
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }
}
