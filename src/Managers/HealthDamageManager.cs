/*
 * Drives the fight HUD and the damage ledger for one match. When offline, Start finds every Target
 * in the scene, binds the player to leftHealth and each bot to the next rightHealths slot, and
 * registers each fighter in healthDict and damageAmount; when connected, Start skips that
 * registration. Each frame, Update eases every bar toward health/100 and refreshes its hp text.
 * The updateHealthManager message routes hits to UpdateHealth, which shakes the bar and decides
 * loss, win or bot removal. Damage credited through UpdateDamageAmount, called directly or through
 * the RPC, accumulates per dealer and feeds GetCurrentPoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Person;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Managers
{
    /// <summary>
    /// Widgets for one fighter's bar. startPos and startScale record the hpS layout so the shake in
    /// AnimateHP can snap the bar back to startPos.
    /// </summary>
    [System.Serializable]
    public class HealthUI
    {
        public Image fillImage;
        public Image fillGBImage;
        public Image healthIcon;
        public Image win1Icon;
        public Image win2Icon;
        public Text hp;
        public SLayout hpS;
        internal Vector2 startPos;
        float startScale;

        /// <summary>
        /// Only called outside tutorials, after the sprite for win1Icon has been chosen; win2Icon
        /// is shown with whatever sprite it already has.
        /// </summary>
        internal void EnableImages()
        {
            win1Icon.enabled = true;
            win2Icon.enabled = true;
        }

        /// <summary>
        /// Must run before any AnimateHP. Otherwise startPos is still zero, and the shake returns
        /// the bar to the origin. Nothing is recorded when hpS is unassigned.
        /// </summary>
        internal void SetStart()
        {
            if (hpS != null)
            {
                startPos = hpS.position;
                startScale = hpS.scale;
            }
        }
    }

    public class HealthDamageManager : MonoBehaviour
    {
        public Sprite premiumNoWinImage;
        public Sprite premiumWinImage;
        public Image VipFrameLeft;
        public Image VipFrameRight;
        public Sprite vipFill;
        public Sprite vipFillBG;
        public Sprite fillImg;
        public Sprite fillBGImg;
        public Sprite notWinImage;
        public Sprite winImage;
        public Sprite thisMark;
        /// <summary>
        /// shakeValue is the largest random offset on each axis for the hp shake. shakeTime is how
        /// long the move out takes before a 0.01 s snap back.
        /// </summary>
        public float shakeValue;
        public float shakeTime;

        public HealthUI leftHealth;
        public List<HealthUI> rightHealths;
        /// <summary>
        /// Maps each fighter to its Health component and the HealthUI that shows it. A Target
        /// missing here is ignored by UpdateHealth, and indexing it in AnimateHP or
        /// UpdateDamageAmount throws.
        /// </summary>
        internal Dictionary<Target, HealthStruct> healthDict = new Dictionary<Target, HealthStruct>();
        /// <summary>
        /// Per-fighter ledger of total damage dealt, plus the last attacker and the 5 s coroutine
        /// that forgets that attacker. Every change is read from the dictionary, modified, and
        /// written back under the same key.
        /// </summary>
        internal Dictionary<Target, DamageStruct> damageAmount = new Dictionary<Target, DamageStruct>();
        /// <summary>
        /// Offline only: the bots still alive. When this list empties, CheckBots declares the win.
        /// </summary>
        List<Target> bots = new List<Target>();
        public float healthUpdateSpeed;
        public bool tutorial;

        internal Target currentPlayerTarg;
        bool finished;
        internal PhotonView photonView;
        /// <summary>
        /// Set by the first credited hit, so the first-blood sound plays once for this manager.
        /// </summary>
        bool firstBlood;
        /// <summary>
        /// Latch that makes the one-time setup in Update run on a single frame only.
        /// </summary>
        bool allTargets;
        /// <summary>
        /// Fighters eligible for a share of damage that has no dealer. A dead player is removed
        /// here so it gets no share, but its damageAmount entry stays.
        /// </summary>
        List<Target> damageAmountKeys = new List<Target>();

        /// <summary>
        /// Adds a zeroed ledger entry. Dictionary.Add throws on a Target that is already
        /// registered, before the key list could receive a duplicate. When connected, only the
        /// locally owned fighter keeps its Mark, recoloured with thisMark; the Marks of other
        /// fighters are hidden.
        /// </summary>
        internal void FillDamageDict(Target targ)
        {
            var damageStruct = new DamageStruct();
            damageStruct.damageDealt = 0;
            damageStruct.lastPlayerHit = null;
            damageStruct.lastHitRoutine = null;

            damageAmount.Add(targ, damageStruct);
            damageAmountKeys.Add(targ);

            if (PhotonNetwork.IsConnected)
            {
                if (PhotonView.Get(targ).IsMine)
                {
                    targ.GetComponentInChildren<Mark>().SetColor(thisMark);
                }
                else
                {
                    targ.GetComponentInChildren<Mark>().gameObject.SetActive(false);
                }
            }
        }

        private void Start()
        {
            // photonView is fetched in both modes; the per-target setup below runs only offline.
            photonView = PhotonView.Get(this);

            if (!PhotonNetwork.IsConnected)
            {
                // countBots indexes rightHealths, so the scene may hold no more bots than
                // rightHealths has entries, or the index throws.
                var countBots = 0;

                var targs = FindObjectsOfType<Target>();

                foreach (var targ in targs)
                {
                    HealthStruct healthStruct = new HealthStruct();

                    if (targ.type == TargetType.Player)
                    {
                        healthStruct.healthUI = leftHealth;
                        healthStruct.heathClass = targ.GetComponent<Health>();

                        leftHealth.healthIcon.enabled = true;
                        leftHealth.fillImage.enabled = true;

                        // The premium setting swaps the player bar's frame, fill and background
                        // sprites together.
                        VipFrameLeft.enabled = PlayerGlobalSettings.Instance.Premium;

                        leftHealth.fillGBImage.sprite = PlayerGlobalSettings.Instance.Premium ? vipFillBG : fillBGImg;
                        leftHealth.fillImage.sprite = PlayerGlobalSettings.Instance.Premium ? vipFill : fillImg;

                        if (!tutorial)
                        {
                            // A matchData entry 1 above zero shows the win sprite on win1Icon.
                            // Zero, a negative value or a missing entry shows the no-win sprite.
                            // Premium variants are used when Premium is set.
                            if (PlayerGlobalSettings.Instance.matchData.ContainsKey(1))
                            {
                                if (PlayerGlobalSettings.Instance.matchData[1] > 0)
                                    leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumWinImage : winImage;
                                else
                                    leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumNoWinImage : notWinImage;
                            }
                            else
                            {
                                leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumNoWinImage : notWinImage;
                            }
                            leftHealth.EnableImages();
                        }

                        targ.GetComponentInChildren<Mark>().SetColor(thisMark);
                    }
                    else if (targ.type == TargetType.Bot)
                    {
                        healthStruct.healthUI = rightHealths[countBots];

                        rightHealths[countBots].fillImage.enabled = true;
                        rightHealths[countBots].healthIcon.enabled = true;

                        // Only the first bot found shows win marks. They are read from matchData
                        // entry 2 and always use the non-premium sprites.
                        if (countBots == 0)
                        {
                            if (!tutorial)
                            {
                                if (PlayerGlobalSettings.Instance.matchData.ContainsKey(2))
                                {
                                    if (PlayerGlobalSettings.Instance.matchData[2] > 0)
                                        rightHealths[countBots].win1Icon.sprite = winImage;
                                    else
                                        rightHealths[countBots].win1Icon.sprite = notWinImage;
                                }
                                else
                                {
                                    rightHealths[countBots].win1Icon.sprite = notWinImage;
                                }
                                rightHealths[countBots].EnableImages();
                            }
                        }
                        countBots++;
                        healthStruct.heathClass = targ.GetComponent<Health>();

                        bots.Add(targ);
                    }

                    // Runs for every target, so every Target must be of type Player or Bot; any
                    // other type leaves healthUI null and fails here.
                    healthStruct.healthUI.healthIcon.sprite = healthStruct.heathClass.UIImage;

                    healthDict.Add(targ, healthStruct);

                    FillDamageDict(targ);
                }
            }

            // Records rest positions for every HUD slot in both modes, including slots no fighter
            // uses.
            leftHealth.SetStart();

            for (int i = 0; i < rightHealths.Count; i++)
            {
                rightHealths[i].SetStart();
            }
        }

        /// <summary>
        /// Handler for updateHealthManager. It does nothing after the match finishes or for
        /// unregistered targets. At zero health, the death cam is pointed at the target. Online,
        /// the match then ends through MPCheckWin; offline, a dead bot is dropped and a dead player
        /// brings up the lose panel. CheckBots runs on every call, even ignored ones.
        /// </summary>
        private void UpdateHealth(Target target)
        {
            if (!finished && healthDict.ContainsKey(target))
            {
                AnimateHP(target);

                if (healthDict[target].heathClass.health <= 0)
                {
                    MonoDebug.Log(target.type + " dead", true);
                    GGManager.Log("HealthDamageManager UpdateHealth");

                    if (target.type == TargetType.Player)
                    {
                        // Removes the dead player from damage sharing, so
                        // DamageAmountWithoutDealer splits only among the remaining keys.
                        if (damageAmountKeys.Contains(target))
                        {
                            damageAmountKeys.Remove(target);
                        }
                    }

                    Messenger<Transform>.Broadcast("updateDeathCamTarget", target.transform);

                    if (PhotonNetwork.IsConnected)
                    {
                        MPCheckWin(target);
                    }
                    else
                    {
                        if (target.type == TargetType.Bot)
                        {
                            bots.Remove(target);
                        }
                        else
                        {
                            Messenger<bool>.Broadcast("losePanel", false);
                            finished = true;
                        }
                    }
                }
            }
            CheckBots();
        }

        private void Update()
        {
            // On the first frame with at least two registered fighters, the local player's Target
            // is cached and allTargets is announced once.
            if (healthDict.Count >= 2 && !allTargets)
            {
                allTargets = true;
                currentPlayerTarg = Player.LocalPlayerInstance.GetComponent<Target>();

                Messenger.Broadcast("allTargets");

                if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                {
                    AnimateHP(currentPlayerTarg);
                    currentPlayerTarg.GetComponent<Health>().startHealth = 100;
                }
            }

            foreach (var item in healthDict)
            {
                // Eases the fill toward health/100, so health is on a 0 to 100 scale. For example,
                // fill 0.8, health 50, speed 5 and dt 0.02 give Lerp(0.8, 0.5, 0.1) = 0.77. A bar
                // whose fill is exactly 0 is no longer updated.
                if (item.Value.healthUI.fillImage.fillAmount != item.Value.heathClass.health / 100 && item.Value.healthUI.fillImage.fillAmount > 0f)
                {
                    item.Value.healthUI.fillImage.fillAmount = Mathf.Lerp(item.Value.healthUI.fillImage.fillAmount, item.Value.heathClass.health / 100, healthUpdateSpeed * Time.deltaTime);
                }

                // The text is compared with the raw float string, so fractional health rewrites it
                // each frame. The value shown is rounded (42.6 shows 43) and is 0 for health at or
                // below zero.
                if (item.Value.healthUI.hp != null) if (item.Value.healthUI.hp.text != item.Value.heathClass.health.ToString())
                    {
                        if (item.Value.heathClass.health > 0)
                            item.Value.healthUI.hp.text = Mathf.RoundToInt(item.Value.heathClass.health).ToString();
                        else
                            item.Value.healthUI.hp.text = 0.ToString();
                    }
            }
        }

        /// <summary>
        /// Cancels any running hp animation. It then tints hpS from white toward red as health
        /// falls, with green and blue both at health/100 (40 health gives 1, 0.4, 0.4). Finally it
        /// shakes the bar to a random offset within ±shakeValue over shakeTime, then snaps it back
        /// to startPos in 0.01 s. The lambdas read healthDict when they run, so the target must
        /// still be registered at that point.
        /// </summary>
        internal void AnimateHP(Target targ)
        {
            var sl = healthDict[targ].healthUI.hpS;
            if (sl == null) return;

            if (sl.isAnimating)
            {
                sl.CancelAnimations();
            }

            float shakeValueIterate_X = Random.Range(-shakeValue, shakeValue);
            float shakeValueIterate_Y = Random.Range(-shakeValue, shakeValue);

            Color col = sl.color;
            Vector2 targetPos = sl.position + new Vector2(shakeValueIterate_X, shakeValueIterate_Y);

            sl.Animate(0.1f, () => sl.color = new Color(1, healthDict[targ].heathClass.health / 100, healthDict[targ].heathClass.health / 100));

            sl.Animate(shakeTime, () => sl.position = targetPos, () => sl.Animate(0.01f, () => sl.position = healthDict[targ].healthUI.startPos));
        }

        /// <summary>
        /// Online, any death ends the match. The client that owns the dead fighter shows the lose
        /// panel, and every other client shows the win panel.
        /// </summary>
        private void MPCheckWin(Target target)
        {
            if (PhotonNetwork.IsConnected)
            {
                if (PhotonView.Get(target.gameObject).Owner == PhotonNetwork.LocalPlayer)
                {
                    Messenger<bool>.Broadcast("losePanel", false);
                }
                else
                {
                    Messenger<bool>.Broadcast("winPanel", false);
                }
                finished = true;
            }
        }

        /// <summary>
        /// Offline only. With no bots left, the win panel is shown and the match is marked
        /// finished. In tutorials neither happens, so finished stays false.
        /// </summary>
        private void CheckBots()
        {
            if (!PhotonNetwork.IsConnected)
            {
                if (bots.Count <= 0)
                {
                    if (!tutorial)
                    {
                        Messenger<bool>.Broadcast("winPanel", false);
                        finished = true;
                    }
                }
            }
        }

        /// <summary>
        /// Network entry for damage reports, addressed by PhotonView IDs. It drops NaN, infinite or
        /// negative damage, unknown taker views and takers missing from healthDict. A dealerID of
        /// -2 is passed on as a null dealer; any other dealer ID that cannot be resolved drops the
        /// report.
        /// </summary>
        [PunRPC]
        void UpdateDamageAmountNetwork(int dealerID, int takerID, float damage)
        {
            if (float.IsNaN(damage) || float.IsInfinity(damage) || damage < 0f) return;

            PhotonView takerView = PhotonView.Find(takerID);
            if (takerView == null) return;

            Target damageTaker = takerView.GetComponent<Target>();
            if (damageTaker == null || !healthDict.ContainsKey(damageTaker)) return;

            Target damageDealer = null;
            if (dealerID != -2)
            {
                PhotonView dealerView = PhotonView.Find(dealerID);
                if (dealerView == null) return;

                damageDealer = dealerView.GetComponent<Target>();
            }

            UpdateDamageAmount(damageDealer, damageTaker, damage);
        }

        /// <summary>
        /// Credits damage only while the match runs, outside tutorials, and while the taker is
        /// still alive. Credit is capped at the taker's remaining health. With 30 health, a 20 hit
        /// credits 20. A 30 or 50 hit takes the killing branch: it first records kill quests and
        /// stats, then credits 30.
        /// </summary>
        internal void UpdateDamageAmount(Target damageDealer, Target damageTaker, float damage)
        {
            if (!finished && !tutorial)
            {
                if (damageTaker == null) return;

                if (healthDict[damageTaker].heathClass.health > 0f)
                {
                    float damageReal;

                    if (healthDict[damageTaker].heathClass.health - damage > 0f)
                    {
                        damageReal = damage;
                    }
                    else
                    {
                        GGManager.Log("HealthDamageManager UpdateDamageAmount");
                        KillWithLowHp(damageDealer, damageTaker);
                        CheckLocalPlayerKillWeapon();
                        CheckOtherPlayerKillWeapon();
                        CheckIfDeathByTrap(damageDealer, damageTaker);

                        damageReal = healthDict[damageTaker].heathClass.health;
                    }

                    // With a dealer, the dealer's total grows and the taker remembers the dealer.
                    // Each hit restarts the 5 s timer, so damage with no dealer inside that window
                    // is credited to this dealer.
                    if (damageDealer != null)
                    {
                        if (damageAmount.ContainsKey(damageDealer))
                        {
                            DamageStruct tmp = damageAmount[damageDealer];
                            tmp.damageDealt += damageReal;
                            damageAmount[damageDealer] = tmp;
                        }

                        if (damageAmount.ContainsKey(damageTaker))
                        {
                            // The sound only plays for a hit with a dealer on a registered taker.
                            if (firstBlood == false)
                            {
                                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.firstBlood);
                                firstBlood = true;
                            }

                            DamageStruct dmgStruct = damageAmount[damageTaker];

                            dmgStruct.lastPlayerHit = damageDealer;

                            if (dmgStruct.lastHitRoutine != null)
                                StopCoroutine(dmgStruct.lastHitRoutine);

                            dmgStruct.lastHitRoutine = StartCoroutine(UpdateLastPlayerHit(damageTaker));

                            damageAmount[damageTaker] = dmgStruct;
                        }
                    }
                    else
                    {
                        DamageAmountWithoutDealer(damageTaker, damageReal);
                    }
                }
            }
        }

        /// <summary>
        /// Damage with no dealer goes to the taker's last hitter while the 5 s window is open.
        /// Otherwise it is split evenly among every other fighter in damageAmountKeys; for example,
        /// 30 damage with four keys gives 10 to each of the three others.
        /// </summary>
        void DamageAmountWithoutDealer(Target taker, float damage)
        {
            Target raealDamageDealer = damageAmount.ContainsKey(taker) ? damageAmount[taker].lastPlayerHit : null;

            if (raealDamageDealer != null)
            {
                if (damageAmount.ContainsKey(raealDamageDealer))
                {
                    DamageStruct tmp = damageAmount[raealDamageDealer];
                    tmp.damageDealt += damage;
                    damageAmount[raealDamageDealer] = tmp;

                    // Counts a trap kill only when this damage would take the taker's health to
                    // zero or below.
                    if (healthDict[taker].heathClass.health - damage <= 0f)
                    {
                        KillWithTrap(taker);
                    }
                }
            }
            else
            {
                var damageCount = damage / (damageAmountKeys.Count - 1);

                foreach (var item in damageAmountKeys)
                {
                    if (item != taker)
                    {
                        DamageStruct tmp = damageAmount[item];
                        tmp.damageDealt += damageCount;
                        damageAmount[item] = tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the last hitter 5 s after the latest credited hit. UpdateDamageAmount stops the
        /// previous routine first, so only the timer from the newest hit clears the entry.
        /// </summary>
        IEnumerator UpdateLastPlayerHit(Target damageTaker)
        {
            yield return new WaitForSeconds(5);

            if (damageAmount.ContainsKey(damageTaker))
            {
                DamageStruct tmp = damageAmount[damageTaker];
                tmp.lastPlayerHit = null;
                tmp.lastHitRoutine = null;
                damageAmount[damageTaker] = tmp;
            }
        }

        /// <summary>
        /// This and the stat helpers below only record anything when a CustomOffer exists and
        /// IsOneMoreChance is false. Here, killedInAir counts the local player dying with no
        /// dealer.
        /// </summary>
        void CheckIfDeathByTrap(Target shooter, Target prey)
        {
            if (CustomOffer.instance != null && CustomOffer.instance.IsOneMoreChance() == false)
            {
                if (currentPlayerTarg == null)
                    currentPlayerTarg = Player.LocalPlayerInstance.GetComponent<Target>();

                if (shooter == null && prey != null && prey == currentPlayerTarg)
                {
                    PlayFabStats.instance.IncrementLocalStat(StatName.killedInAir, 1);
                }
            }
        }

        /// <summary>
        /// Runs on every kill, whoever dies, and records the name of the gun the local player holds
        /// at that moment under killWithGun.
        /// </summary>
        void CheckLocalPlayerKillWeapon()
        {
            if (CustomOffer.instance != null && CustomOffer.instance.IsOneMoreChance() == false)
            {
                var gun = currentPlayerTarg.GetComponent<GunPosition>();
                if (gun != null && gun.gunRB != null)
                    DailyQuestData.Instance.AddStatistic(DailyStatName.killWithGun, gun.gunRB.name);
            }

        }

        /// <summary>
        /// Takes the first fighter other than the local one, as chosen by FindOtherTarget, and
        /// records its gun name under killedByGun.
        /// </summary>
        void CheckOtherPlayerKillWeapon()
        {
            if (CustomOffer.instance != null && CustomOffer.instance.IsOneMoreChance() == false)
            {
                var gun = FindOtherTarget().GetComponent<GunPosition>();
                if (gun != null && gun.gunRB != null)
                    DailyQuestData.Instance.AddStatistic(DailyStatName.killedByGun, gun.gunRB.name);
            }

        }

        /// <summary>
        /// Counts killLowHp when the local player lands a killing hit while at 10 health or less.
        /// </summary>
        void KillWithLowHp(Target shooter, Target prey)
        {
            if (CustomOffer.instance != null && CustomOffer.instance.IsOneMoreChance() == false)
            {
                if (shooter != null && prey != null && shooter == currentPlayerTarg)
                {
                    if (GetCurrentPlayerHealth() <= 10f)
                        DailyQuestData.Instance.AddStatistic(DailyStatName.killLowHp, 1);
                }
            }
        }

        void KillWithTrap(Target taker)
        {
            if (CustomOffer.instance != null && CustomOffer.instance.IsOneMoreChance() == false)
            {
                if (taker != currentPlayerTarg)
                    DailyQuestData.Instance.AddStatistic(DailyStatName.killWithTrap, 1);
            }
        }

        /// <summary>
        /// Returns -1 when the local player has no ledger entry.
        /// </summary>
        public float GetCurrentPlayerDamage()
        {
            if (currentPlayerTarg == null)
                currentPlayerTarg = Player.LocalPlayerInstance.GetComponent<Target>();

            if (damageAmount.ContainsKey(currentPlayerTarg))
            {
                return damageAmount[currentPlayerTarg].damageDealt;
            }

            return -1;
        }

        public float GetCurrentPlayerHealth()
        {
            if (currentPlayerTarg == null)
                currentPlayerTarg = Player.LocalPlayerInstance.GetComponent<Target>();

            if (healthDict.ContainsKey(currentPlayerTarg))
                return healthDict[currentPlayerTarg].heathClass.health;

            return -1;
        }

        /// <summary>
        /// Tutorial scenes always get 520. Otherwise points = damage / (125 - health) * 65, with a
        /// floor of 30. For example, 100 damage dealt while ending at 60 health gives 100/65*65 =
        /// 100, and 20 damage at full health gives 20/25*65 = 52. The -1 fallbacks of the getters
        /// enter this formula unchanged.
        /// </summary>
        internal int GetCurrentPoints()
        {
            if (SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
            {
                return 520;
            }

            float currPoints = GetCurrentPlayerDamage() / (100 - GetCurrentPlayerHealth() + 25) * 65;

            if (currPoints < 30) return 30;

            return Mathf.RoundToInt(currPoints);
        }

        /// <summary>
        /// Returns the first fighter in dictionary order that is not the local one. It needs at
        /// least one such registered fighter, or reading the transform of the default key fails.
        /// </summary>
        internal Transform FindOtherTarget()
        {
            return healthDict.FirstOrDefault(x => x.Key != currentPlayerTarg).Key.transform;
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so hits are only handled while the component
            // is enabled.
            Messenger<Target>.AddListener("updateHealthManager", UpdateHealth);
        }

        private void OnDisable()
        {
            Messenger<Target>.RemoveListener("updateHealthManager", UpdateHealth);

            // Cancels pending bar animations, so their callbacks do not run after the component is
            // disabled.
            if (leftHealth.hpS != null)
            {
                leftHealth.hpS.CancelAnimations();
            }

            for (int i = 0; i < rightHealths.Count; i++)
            {
                if (rightHealths[i].hpS != null)
                {
                    rightHealths[i].hpS.CancelAnimations();
                }
            }
        }
    }
}
