/*
 * Starts a match in the level scene, online or offline. Start spawns the local player (the master
 * at left, the other client at right, offline at left unless players other than a single bot
 * already exist). OnPlayerInstantiated then either reports through the Loaded RPC or, offline,
 * runs the countdown at once. Online, each client runs the countdown once both players have
 * reported, and the master alone sends StartGame through the server, which unblocks input and
 * starts spawning. Room and connection callbacks turn the other player leaving into a win, this
 * client leaving into a loss unless the game is over, and a disconnect into a return to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.Managers;

public class MultiplayerManager : MonoBehaviourPunCallbacks, IInRoomCallbacks
{
    public GameSettingsMenu settingsMenu;

    [Header("Multiplayer Setup")]
    public Transform left;
    public Transform right;
    public GameObject ping;
    public GameObject inputBlocker;
    public GraphicRaycaster raycaster;
    public Text counter;
    public GameObject clock;
    public bool skipCounter;
    public ResultsHandler results;

    //multiplayer
    internal static PlayerMasterInstantiating instantiating;
    /// <summary>
    /// Set by the Loaded RPC, and the countdown waits for both flags.
    /// </summary>
    private bool p1Loaded;
    private bool p2Loaded;

    

    private void Start()
    {
        if (PlayerGlobalSettings.Instance != null)
        {
            PlayerGlobalSettings.Instance.LoadSelectedCharacter();
        }
        if (PhotonNetwork.IsConnected)
        {
            // Online, input and UI raycasts stay blocked until StartGame.
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.waitCharacters);
            if (GlobalController.instance.gameSettings.showPing)
            {
                ping.gameObject.SetActive(true);
            }
            else
            {
                ping.gameObject.SetActive(false);
            }
            inputBlocker.SetActive(true);
            raycaster.enabled = false;
            // No spawn happens when a local player object already exists.
            if (Person.Player.LocalPlayerInstance == null)
            {
                MonoDebug.Log("We are Instantiating LocalPlayer");
                DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed, PlayerGlobalSettings.Instance.GetCurrentType().ToString());
                if (PhotonNetwork.IsMasterClient)
                {
                    // The master spawns at left and the other client at right.
                    var player = PhotonNetwork.Instantiate(PlayerGlobalSettings.Instance.GetCurrentType().ToString(), left.position, Quaternion.identity, 0);
                    Person.Player.LocalPlayerInstance = player;
                    FindObjectOfType<InputSelector>().pl = player.GetComponent<Person.Player>();
                }

                else
                {
                    var player = PhotonNetwork.Instantiate(PlayerGlobalSettings.Instance.GetCurrentType().ToString(), right.position, Quaternion.identity, 0);
                    Person.Player.LocalPlayerInstance = player;
                    FindObjectOfType<InputSelector>().pl = player.GetComponent<Person.Player>();
                }
                OnPlayerInstantiated();
            }
            else
            {
                MonoDebug.Log("Ignoring scene load");
            }
        }
        else
        {
            StaticSettings.IsGameStarted = false;
            var pl = FindObjectsOfType<Person.Player>();
            // Short-circuiting keeps pl[0] from being read on an empty array; a scene holding
            // exactly one bot still gets a local player, and any other set of players is reused as
            // it is.
            if (pl.Length == 0 || ((pl[0].current.type == Ragdoll.Targets.TargetType.Bot && pl.Length == 1)))
            {
                var plyr = Instantiate(Resources.Load(PlayerGlobalSettings.Instance.GetCurrentType().ToString()), left.position, Quaternion.identity) as GameObject;
                FindObjectOfType<InputSelector>().pl = plyr.GetComponent<Person.Player>();
                Person.Player.LocalPlayerInstance = plyr;
                DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed, PlayerGlobalSettings.Instance.GetCurrentType().ToString());
            }

            // This tutorial scene lowers the local player's health to 10.
            if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
            {
                Person.Player.LocalPlayerInstance.GetComponent<Ragdoll.HealthSystem.Health>().health = 10;
            }

            // The optional static hook runs after the local player exists and before the countdown
            // starts.
            if (instantiating!= null)
            {
                instantiating();
            }

            OnPlayerInstantiated();

            // With skipCounter there is no countdown, so input is not blocked.
            if (!skipCounter)
            {
                inputBlocker.SetActive(true);
            }
            ping.gameObject.SetActive(false);
        }
    }

    void OnPlayerInstantiated()
    {
        if (PhotonNetwork.IsConnected)
        {
            photonView.RPC("Loaded", RpcTarget.All, PhotonNetwork.LocalPlayer.ActorNumber);
        }
        else
        {
            StartCoroutine(StartTimer());
        }
    }

    [PunRPC]
    void Loaded(int actorID)
    {
        MonoDebug.Log(actorID + " loaded");
        // e.g. Loaded(1) sets p1Loaded and Loaded(2) sets p2Loaded; any actor number other than 1
        // counts as the second player.
        if (actorID == 1)
        {
            p1Loaded = true;
        }
        else
        {
            p2Loaded = true;
        }
        CheckAllPlayers();
    }

    void CheckAllPlayers()
    {
        if (p1Loaded && p2Loaded)
        {
            StartCoroutine(StartTimer());
        }
    }

    IEnumerator StartTimer()
    {
        clock.SetActive(false);
        if (!skipCounter)
        {
            // Counts 3, 2, 1 in real seconds, so a changed Time.timeScale does not stretch the
            // countdown.
            for (int i = 3; i > 0; i--)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerSecond);
                counter.text = i.ToString();
                yield return new WaitForSecondsRealtime(1);
            }
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerEnd);
            if (PlayerGlobalSettings.Instance.Vibro)
            {
                AndroidVibration.Vibrate(new long[] { 0, 100, 100, 100 }, -1);
            }
        }

        // Online, only the master sends StartGame; AllViaServer routes it through the server so
        // that every client, the master included, receives it the same way. Other clients just
        // wait for it.
        if (PhotonNetwork.IsMasterClient)
        {
            photonView.RPC("StartGame", RpcTarget.AllViaServer);
        }
        // Offline there is no RPC, so the game starts directly.
        if (!PhotonNetwork.IsConnected)
        {
            StartGame();
        }
    }

    [PunRPC]
    void StartGame()
    {
        // Runs once on every client: through the master's RPC online, or called directly offline.
        inputBlocker.SetActive(false);
        raycaster.enabled = true;
        Messenger.Broadcast("startSpawn");
        
            // Online matches hand over to the roulette manager if one exists; offline, the global
            // started flag that Start cleared is set.
            if (PhotonNetwork.IsConnected)
            {
                if (RouletteModManager.instance != null)
                {
                    RouletteModManager.instance.OnPlayWithPeople();
                }
            }
            else
            {
                StaticSettings.IsGameStarted = true;
            }
    }

    void Update()
    {
        // Shows the ping indicator while ping exceeds 300 ms and hides it otherwise, so on the
        // next frame this overrides the showPing choice made in Start.
        if (PhotonNetwork.IsConnected && PhotonNetwork.GetPing() > 300)
        {
            if (!ping.gameObject.activeInHierarchy)
            {
                ping.SetActive(true);
            }
        }
        else
        {
            if (ping.gameObject.activeInHierarchy)
            {
                ping.SetActive(false);
            }
        }
    }

    IEnumerator IosVibrate()
    {
        // Three medium haptic taps, 0.1 s apart.
        TapticEngine.TriggerMedium();
        yield return new WaitForSeconds(0.1f);
        TapticEngine.TriggerMedium();
        yield return new WaitForSeconds(0.1f);
        TapticEngine.TriggerMedium();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        MonoDebug.Log("OnPhotonPlayerDisconnected() " + otherPlayer.NickName);  // seen when other disconnects
        if (PhotonNetwork.IsMasterClient)
        {
            MonoDebug.Log("OnPhotonPlayerDisconnected isMasterClient " + PhotonNetwork.IsMasterClient);
        }
        // The remaining player wins, and the death camera follows this client's own player.
        Messenger<Transform>.Broadcast("updateDeathCamTarget", Person.Player.LocalPlayerInstance.transform);
        Messenger<bool>.Broadcast("winPanel", true);
    }

    public override void OnLeftRoom()
    {
        // Leaving after the result is decided is ignored; leaving mid-match shows the loss panel.
        if (results.gameOver)
        {
            return;
        }

        if (Person.Player.LocalPlayerInstance != null)
        {
            Messenger<Transform>.Broadcast("updateDeathCamTarget", Person.Player.LocalPlayerInstance.transform);
        }
        Messenger<bool>.Broadcast("losePanel", true);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        // While ads are showing, the disconnect is ignored; otherwise the time scale and physics
        // step are restored to Unity's defaults of 1 and 0.02 s before fading to the menu.
        if (results.showingAds)
        {
            return;
        }
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        FindObjectOfType<ResultsHandler>().FaderToMenu(false);
    }

    public override void OnEnable()
    {
        // PUN callbacks arrive only while this component is enabled.
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }
}
