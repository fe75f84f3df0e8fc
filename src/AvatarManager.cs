/*
 * Fills the player and enemy sprite slots of a versus screen, picking sprites from the
 * inspector-filled `all` list by HeroType. On the offline path, SetLevelID reads the player's
 * selected hero from the per-hero save files and the bot's hero from the saved bot record. It then
 * shows both avatars at once. On the networked path, SetAvatar arrives as a PUN RPC, sets a
 * premium badge, and lets SetIcon fill one slot chosen by id. Awake must run first because both
 * paths use the animators it caches.
 */
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

using Photon.Pun;
using System.Linq;
using System;

internal class AvatarManager : MonoBehaviour
{
    [SerializeField]
    internal SpriteRenderer avatarPlayer;
    [SerializeField]
    internal SpriteRenderer avatarEnemy;
    [SerializeField]
    private SpriteRenderer playerPremiumVS;
    [SerializeField]
    private SpriteRenderer enemyPremiumVS;

    /// <summary>
    /// Computed once and shared, since both animators use the same "Enable" trigger.
    /// </summary>
    private readonly int TriggerHash = Animator.StringToHash("Enable");
    /// <summary>
    /// Set by LoadSelectedCharacter; the sprite and type lookups read its characterType, so at
    /// least one saved hero must be unlocked and selected.
    /// </summary>
    private CharacterObject playerObject;
    private int levelButtonID;
    [SerializeField]
    private GameObject playerAvatarEffect;
    [SerializeField]
    private GameObject enemyAvatarEffect;
    [SerializeField]
    private GameObject TextSearch;
    /// <summary>
    /// Every HeroType that can be shown needs an entry: Find returns null for a missing type, and
    /// the GetSprite call on it would then throw.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<Avatar> all = new System.Collections.Generic.List<Avatar>();

    private Animator animatorPlayer;
    private Animator animatorEnemy;

    /// <summary>
    /// Needs an Animator on each avatar's GameObject. Effects start hidden and the search text
    /// shows until an avatar arrives.
    /// </summary>
    private void Awake()
    {
        animatorPlayer = avatarPlayer.gameObject.GetComponent<Animator>();
        animatorEnemy = avatarEnemy.gameObject.GetComponent<Animator>();
        playerAvatarEffect.SetActive(false);
        enemyAvatarEffect.SetActive(false);
        TextSearch.SetActive(true);
    }

    /// <summary>
    /// Inspector pairing of one hero type with the sprite drawn for it.
    /// </summary>
    [Serializable]
    private class Avatar
    {
        [SerializeField]
        private HeroType type;
        [SerializeField]
        private Sprite sprite;

        internal HeroType GetCharacterType()
        {
            return type;
        }

        internal Sprite GetSprite()
        {
            return sprite;
        }
    }

    [PunRPC]
    internal void SetAvatar(int id, string name)
    {
        // The badge follows this client's own Premium flag: the master client toggles the player
        // badge, every other client the enemy badge.
        if (PhotonNetwork.IsMasterClient)
        {
            if (PlayerGlobalSettings.Instance.Premium)
            {
                playerPremiumVS.gameObject.SetActive(true);
            }
            else if (!PlayerGlobalSettings.Instance.Premium)
            {
                playerPremiumVS.gameObject.SetActive(false);
            }
        }
        else
        {
            if (PlayerGlobalSettings.Instance.Premium)
            {
                enemyPremiumVS.gameObject.SetActive(true);
            }
            else if (!PlayerGlobalSettings.Instance.Premium)
            {
                enemyPremiumVS.gameObject.SetActive(false);
            }
        }
        SetIcon(id, name);
    }

    /// <summary>
    /// Offline path: both avatars are set and animated together and the search text is hidden; the
    /// ID is stored only after that.
    /// </summary>
    internal void SetLevelID(int ID)
    {
        SetPlayerAvatar();
        SetBotAvatar();
        animatorPlayer.SetTrigger(TriggerHash);
        playerAvatarEffect.SetActive(true);
        animatorEnemy.SetTrigger(TriggerHash);
        enemyAvatarEffect.SetActive(true);
        TextSearch.SetActive(false);
        levelButtonID = ID;
    }

    /// <summary>
    /// An id of 1 fills the player slot and any other id fills the enemy slot. For example,
    /// SetIcon(2, "Knight") sets the enemy sprite. Only the enemy branch hides the search text.
    /// </summary>
    private void SetIcon(int id, string Type)
    {
        if (id == 1)
        {
            avatarPlayer.sprite = all.Find(a => { return a.GetCharacterType() == StringToCharacterType(Type); }).GetSprite();
            animatorPlayer.SetTrigger(TriggerHash);
            playerAvatarEffect.SetActive(true);
        }
        else
        {
            avatarEnemy.sprite = all.Find(a => { return a.GetCharacterType() == StringToCharacterType(Type); }).GetSprite();
            animatorEnemy.SetTrigger(TriggerHash);
            enemyAvatarEffect.SetActive(true);
            TextSearch.SetActive(false);
        }
    }

    /// <summary>
    /// Clears only the sprites; effects, badges and search text keep their state.
    /// </summary>
    internal void DisableAvatars()
    {
        avatarPlayer.sprite = null;
        avatarEnemy.sprite = null;
    }

    private void SetPlayerAvatar()
    {
        if (PlayerGlobalSettings.Instance.Premium)
        {
            playerPremiumVS.gameObject.SetActive(true);
        }
        else
        {
            playerPremiumVS.gameObject.SetActive(false);
        }

        LoadSelectedCharacter();
        avatarPlayer.sprite = all.Find(a => { return a.GetCharacterType() == playerObject.characterType; }).GetSprite();
    }

    /// <summary>
    /// Reloads every hero save on each call and returns the selected type, passed through `all`, so
    /// a type missing from the list throws.
    /// </summary>
    internal HeroType GetHeroType()
    {
        LoadSelectedCharacter();
        return all.Find(a => { return a.GetCharacterType() == playerObject.characterType; }).GetCharacterType(); ;
    }

    /// <summary>
    /// Reads the record written by BotSkinManager.SetRandomBotObject, so that call must have
    /// happened earlier.
    /// </summary>
    private void SetBotAvatar()
    {
        HeroType botType;
        botType = BotSkinManager.GetBotObject().currentBot.characterType;

        avatarEnemy.sprite = all.Find(a => { return a.GetCharacterType() == botType; }).GetSprite();
    }

    private void LoadSelectedCharacter()
    {
        // The first hero in HeroType enum order that is both unlocked and selected, or null if
        // none is.
        playerObject = DataSet().Find(a => { return a.isUnlocked && a.isSelected; });
    }

    /// <summary>
    /// Compares with the exact enum name, so case matters; an unmatched string gives
    /// default(HeroType) instead of failing.
    /// </summary>
    private HeroType StringToCharacterType(string ht)
    {
        return Array.Find(Enum.GetValues(typeof(HeroType)).Cast<HeroType>().ToArray(), a => a.ToString() == ht);
    }

    /// <summary>
    /// Builds one CharacterObject per HeroType and loads each from a file named after the enum
    /// value in the character folder. HideAndDontSave keeps each created instance out of the
    /// hierarchy and out of scene saving.
    /// </summary>
    private System.Collections.Generic.List<CharacterObject> DataSet()
    {
        System.Collections.Generic.List<CharacterObject> dataSet = new System.Collections.Generic.List<CharacterObject>();
        string folderPath = PathManager.GetCharacterPath();

        foreach (HeroType hero in (HeroType[])Enum.GetValues(typeof(HeroType)))
        {
            string fileName = hero.ToString();
            CharacterObject characterObject = ScriptableObject.CreateInstance<CharacterObject>();
            characterObject.characterType = hero;
            dataSet.Add(LoadManager.Load(characterObject, fileName, folderPath));
            characterObject.hideFlags = HideFlags.HideAndDontSave;
        }
        return dataSet;
    }
}
