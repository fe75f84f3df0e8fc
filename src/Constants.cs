/*
 * Declares the shared enums, delegates, serializable settings structs and the trampoline interface
 * that other game code uses. It has no logic. Unity serializes the structs marked [Serializable],
 * so their fields appear in the Inspector of any component that holds them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using ArtificialIntelligence;


/// <summary>
/// Unity stores enum fields as their integer value, so inserting or reordering members in any enum
/// here shifts the values already saved in scenes and prefabs.
/// </summary>
public enum BuyEnergyButtonType { coins, souls, video }
internal enum PackType { Starter, Master }
internal delegate void OnBuyPack();
internal delegate void OnLastRound(bool value);
internal delegate void PlayerMasterInstantiating();
public enum DamagebleType { Gun, Turret, Traps}
public enum MoveMode
{
    loop,
    pingPong,
    thereAndBack,
    thereAndTeleport,
    thereAndDisable
}
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
public enum InputType
{
    fixedJoysticks,
    floatJoysticks,
    moveAndShoot,
    joyAndButs
}
internal enum CharacterType { Player, Bot }
public enum LevelSetting { asia, space, city, fantasy }
public enum LevelPackType { Asia, City, Fantasy, Space, Demo }
public enum DailyQuestType { retention, monetization, viral }

/// <summary>
/// Keys for daily quest statistics; GGManager.videoSuccess adds to watchAds.
/// </summary>
public enum DailyStatName {   
    wins,
    gamesPlayed,
    killWithGun,
    levelPlayed,
    charPlayed,
    coinsGot,
    buyChar,
    takeDailyReward,
    takeRoulette,
    killedByGun,
    killWithTrap,
    killLowHp,
    getAchievement,
    useTaunt,
    playLadder,
    flawless,
    useClaimX2,
    buyAltStyle,
    upgrade,
    spendDonate,
    spendCoins,
    usePremium,
    use2Spin,
    useAltTaunt,
    watchAds,
    playWithFriend,
    playMulti,
    play4Friends,
    postWin,
    postLose,
    postNews,
    postAchiev,
    getRank,
    getRankLevel,
    winMulti,
}

#region struct
[System.Serializable]
public struct RankImageData {
    public Image[] images;
    public GameObject holder;
}

[System.Serializable]
public struct RankValues {
    public int rank;
    public int minStars;
    public int maxStars;
    public int totalStars;
    public Sprite img;
}

/// <summary>
/// Lacks [Serializable], so Unity neither shows nor saves it as a field, unlike the structs around
/// it.
/// </summary>
public struct MenuButtons {
    public Button dailyButton;
    public Button rouletteButton;
}
[System.Serializable]
internal struct BotStruct
{
    /// <summary>
    /// SerializeField lets Unity save these internal fields, which it would otherwise skip because
    /// they are not public.
    /// </summary>
    [SerializeField]
    internal HeroType heroType;
    [SerializeField]
    internal Bot botPrefab;
}
[System.Serializable]
public struct ButtonSetup
{
    public Image buttonImage;
    public Sprite selectButtonSprite;
    public Sprite openSprite;
    public Sprite closedSprite;
    public Button buyCoinsButton;
    public Button buySoulsButton;
    public Button selectButton;
    public Text selectedText;
    public Animator anim;
    public GameObject particles;
    public LevelPackType type;
    public int coinsPrice;
    public int soulsPrice;
}
[System.Serializable]
public struct AimSettings
{
    public float margin;
    public Material material;
    public float width;
    public Gradient color;
}
[System.Serializable]
public struct InputImages
{
    public Sprite fist;
    public Sprite aim;
    public Sprite fire;
    public Sprite fistButton;
    public Image fireImage;
}

/// <summary>
/// The LayerMask fields are bitmasks for physics queries, while the int fields are single layer
/// indices of the kind assigned to GameObject.layer.
/// </summary>
[System.Serializable]
public struct LayerSetup
{
    // Player Body
    public LayerMask bodyLayerMask;
    public int bodyLayer;
    // Enemy Body
    public int enemyBodyLayer;
    // Player Second Body
    public int secondBodyLayer;
    // Enemy Second Body
    public int secondEnemyBodyLayer;

    // Player Bullets
    public LayerMask bulletsLayerMask;
    public int playerBulletLayer;
    // Enemy Bullets
    public int enemyBulletLayer;
    // Player Second Bullets
    public int secondPlayerBulletLayer;
    // Enemy Second Bullets
    public int secondEnemyBulletLayer;

    public int turretBulletLayer;

    public int shieldLayer;

    public LayerMask walkableLayer;
}
[System.Serializable]
public struct ObjectsHolder
{
    public GameObject tablet, wide, ultraWide;
}
[System.Serializable]
public struct MovementRayProperties
{
    public float originOffsetY;
    public float distanceFromCenter;
    public float rayLength;
}
[System.Serializable]
public struct NotificationSettings
{
    /// <summary>
    /// Unity's serializer does not handle System.DateTime, so time is neither saved nor shown in
    /// the Inspector and must be set from code.
    /// </summary>
    public System.DateTime time;
    public string message;
}
#endregion

/// <summary>
/// Any implementer must return a Rigidbody2D from ChestRB, so it needs a 2D physics body.
/// </summary>
public interface Itrampoline{
    bool CanTramp();
    void SetTrampoline();
    Rigidbody2D ChestRB();
}
