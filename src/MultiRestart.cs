/*
 * When connected to Photon, the scene reloads the last played level through the fader at once,
 * with no fade. Any disconnect resets time scaling and returns to the Menu scene. When another
 * player leaves the room, the scene disconnects, which leads to that same return.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiRestart : MonoBehaviourPunCallbacks
{
    [SerializeField] FaderToLevel fader;
    void Start()
    {
        if (PhotonNetwork.IsConnected)
        {
            ChangeMultiLevel();
        }
    }
    void ChangeMultiLevel()
    {
        fader.LoadWithoutFade(PlayerGlobalSettings.Instance.lastLevel, true);
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        // Time scale and the fixed step carry over when a new scene loads, so they are reset here
        // before loading the menu.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene("Menu");
    }
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        PhotonNetwork.Disconnect();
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
