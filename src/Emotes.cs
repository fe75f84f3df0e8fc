/*
 * Builds an emote picker from buttons set in the inspector, animates its panel open and closed,
 * and shows the chosen emote above a player through two EmoteIcon objects. Pressing a button sends
 * the emote by Photon RPC to every client, or applies it directly when offline. The receiving side
 * uses the left icon for an emote from the master client and the right icon otherwise. Start wires
 * the buttons and caches components, then waits for the local player before attaching the icons to
 * players.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Photon.Pun;

[System.Serializable]
public class EmoteButton
{
    /// <summary>
    /// Set by AddButton to the button's position in the array. It is the emote id sent over the
    /// network and matched back in SetLeftIcon and SetRightIcon.
    /// </summary>
    internal int index;

    public Image im;
    public EventTrigger trigger;
    public Sprite icon;
    public SLayout sl;
}

public class Emotes : MonoBehaviour {

    public EmoteButton[] buttons;
    public GameObject emoteLeft, emoteRight;
    public Vector2 bodyOffset;

    public float animTime;
    public SLayout center, down;
    public float height;
    private float centerStartY, downStartY;

    private SpriteRenderer leftRend, rightRend;
    internal EmoteIcon iconLeft, iconRight;

    internal PhotonView photonView;

    System.Collections.IEnumerator Start () {
        photonView = PhotonView.Get(this);
        leftRend = emoteLeft.GetComponent<SpriteRenderer>();
        rightRend = emoteRight.GetComponent<SpriteRenderer>();
        iconLeft = emoteLeft.GetComponent<EmoteIcon>();
        iconRight = emoteRight.GetComponent<EmoteIcon>();
        centerStartY = center.position.y;
        downStartY = down.position.y;
        for (int i = 0; i < buttons.Length; i++)
            AddButton(buttons[i], i);
        // Polls every frame until the local player exists. SetLocalPlayer then gives the left icon
        // a target, and UpdatePlayers reassigns both icons by owner when connected.
        yield return new WaitUntil(() => Person.Player.LocalPlayerInstance != null);
        SetLocalPlayer(Person.Player.LocalPlayerInstance.transform);
        UpdatePlayers();
    }

    public void OpenAll()
    {
        // A running tween is cancelled first, so the open animation starts from the current state
        // rather than competing with a close in progress.
        if (center.isAnimating) {
            center.CancelAnimations();
        }
        if (down.isAnimating) {
            down.CancelAnimations();
        }

        center.Animate(animTime, delegate {
            center.position = new Vector2(center.position.x, centerStartY - height);
            // Center grows to height + 1 while opening and CloseAll shrinks it back to 1, so with
            // height 200 it animates from 1 to 201.
            center.height = height + 1;
        });
        down.Animate(animTime, delegate {
            down.position = new Vector2(down.position.x, downStartY - height);
        });
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].sl.isAnimating)
            {
                buttons[i].sl.CancelAnimations();
            }
            buttons[i].sl.Animate(animTime, delegate {
                buttons[i].sl.color = Color.white;
            });
            // Buttons take pointer input only while the panel is open; CloseAll and AddButton turn
            // raycastTarget off.
            buttons[i].im.raycastTarget = true;
        }
    }

    public void CloseAll()
    {
        if (center.isAnimating)
        {
            center.CancelAnimations();
        }
        if (down.isAnimating)
        {
            down.CancelAnimations();
        }

        center.Animate(animTime, delegate {
            center.position = new Vector2(center.position.x, centerStartY);
            center.height = 1;
        });
        down.Animate(animTime, delegate {
            down.position = new Vector2(down.position.x, downStartY);
        });
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].sl.isAnimating)
            {
                buttons[i].sl.CancelAnimations();
            }
            // Buttons fade out in half of animTime, so they vanish before the panel finishes
            // closing.
            buttons[i].sl.Animate(animTime / 2, delegate {
                buttons[i].sl.color = new Color(1, 1, 1, 0);
            });
            buttons[i].im.raycastTarget = false;
        }
    }

    void AddButton(EmoteButton button, int i)
    {
        // Every button starts fully transparent and unclickable, matching the closed panel.
        button.sl.color = new Color(1, 1, 1, 0);
        buttons[i].im.raycastTarget = false;
        button.index = i;
        EventTrigger.Entry newTrigger = new EventTrigger.Entry();
        newTrigger.eventID = EventTriggerType.PointerDown;
        // IsMasterClient is read when the pointer goes down, not when the listener is added.
        newTrigger.callback.AddListener((data) => { CallEmote(PhotonNetwork.IsMasterClient, button.index); });
        button.trigger.triggers.Add(newTrigger);
    }

    private void CallEmote(bool isMaster, int index)
    {
        if (PhotonNetwork.IsConnected)
        {
            SetEmoteStatistic();
            // RpcTarget.All includes the sender, so the local client shows its own emote through
            // the same CallEmoteRPC path as remote clients. The stat is counted only on this
            // online path.
            photonView.RPC("CallEmoteRPC", RpcTarget.All, isMaster, index);
        }
        else
        {
            // Offline, the RPC method runs locally instead.
            CallEmoteRPC(isMaster, index);
        }

        CloseAll();
    }

    [PunRPC]
    void CallEmoteRPC(bool isMaster, int index)
    {
        // Because the isMaster flag travels with the RPC, every client puts the master's emote on
        // the left and other emotes on the right. Offline, every emote goes left.
        if (PhotonNetwork.IsConnected)
        {
            if (isMaster)
            {
                SetLeftIcon(index);
            }
            else
            {
                SetRightIcon(index);
            }
        }
        else
        {
            SetLeftIcon(index);
        }
    }

    void SetLeftIcon(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (index == buttons[i].index)
            {
                // Deactivating the object first runs EmoteIcon.OnDisable, which stops its
                // animation and zeroes the scale. The component is re-enabled only after the
                // object is active again, so OnEnable fires once and restarts the pop-in. An index
                // that matches no button changes nothing.
                emoteLeft.SetActive(false);
                iconLeft.enabled = false;
                leftRend.sprite = buttons[i].icon;
                emoteLeft.SetActive(true);
                iconLeft.enabled = true;
                return;
            }
        }
    }

    void SetRightIcon(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (index == buttons[i].index)
            {
                emoteRight.SetActive(false);
                iconRight.enabled = false;
                rightRend.sprite = buttons[i].icon;
                emoteRight.SetActive(true);
                iconRight.enabled = true;
                return;
            }
        }
    }

    public void UpdatePlayers()
    {
        if (PhotonNetwork.IsConnected)
        {
            Person.Player[] players = FindObjectsOfType<Person.Player>();
            foreach (Person.Player player in players)
            {
                // The player whose view is owned by the master client gets the left icon. Each
                // other player overwrites iconRight, so with several non-master players the last
                // one found keeps it.
                if (PhotonView.Get(player).Owner == PhotonNetwork.MasterClient)
                {
                    iconLeft.player = player.transform;
                }
                else
                {
                    iconRight.player = player.transform;
                }
            }
        }
        // Offsets are set even offline, where only SetLocalPlayer has given the left icon a
        // target.
        iconLeft.offset = bodyOffset;
        iconRight.offset = bodyOffset;
    }

    public void SetLocalPlayer(Transform tr)
    {
        iconLeft.player = tr;
        iconLeft.offset = bodyOffset;
    }

    void SetEmoteStatistic()
    {
        // Counts one emote use in both the PlayFab local stat and the daily quest data.
        PlayFabStats.instance.IncrementLocalStat(StatName.taunt, 1, true);
        DailyQuestData.Instance.AddStatistic(DailyStatName.useTaunt, 1);
    }
}
