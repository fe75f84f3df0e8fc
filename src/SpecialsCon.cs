/*
 * Per-character special-ability controller, stored on the Health component in Awake; specialType
 * decides which ability it acts on. Deadpool heals on a repeating timer. Wonder Woman gets a
 * pooled shield after a set number of hits. Witcher gets a shield unless one with an enabled
 * collider already exists. Aquaman's shield absorbs a percentage of damage and stops once its
 * health runs out. Rick collects up to seven free spots inside the level bounds over several
 * frames, and RickTeleport moves him to the first spot still free, by RPC to all clients when
 * networked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Контроллер спецсособностей
/// </summary>
public class SpecialsCon : MonoBehaviour {
    //Комопонент здоровья на котором висит скрипт
    Ragdoll.HealthSystem.Health health;

    public SpecialType specialType;
    //Здоровье щита Аквамэна
    private float aquaManShieldHealth;

    internal GameObject aquaShield;
    private int damageCounter;
    private List<Vector2> rickPositions = new List<Vector2>();

    internal WonderShield wwShield;
    internal WitcherShield witcherShield;
    private PolygonCollider2D levelBounds;

    //Телепортировался ли Рик в бою
    internal bool rickTeleported;

    internal bool isRickTeleporting;

    private int rickLayermask;

    private void Awake() {
        health = GetComponent<Ragdoll.HealthSystem.Health>();
        // Stores this controller on Health so that Health holds a reference to it.
        health.specials = this;
    }

    private void Start() {
        if (specialType == SpecialType.Deadpool)
            InvokeRepeating("DeadpoolHeal", GlobalController.instance.gameSettings.specials.healDeltaTime, GlobalController.instance.gameSettings.specials.healDeltaTime);
        if(specialType == SpecialType.Rick) {
            // Every layer except these four, so the free-space checks ignore trigger points, guns
            // and Ignore Raycast objects.
            rickLayermask = ~(1 << LayerMask.NameToLayer("SecurityPoint") |
                    1 << LayerMask.NameToLayer("NodeTrigger") |
                    1 << LayerMask.NameToLayer("Gun") |
                    1 << LayerMask.NameToLayer("Ignore Raycast"));
            StartCoroutine(FindRickPoints());
        }
        
    }

    private void DeadpoolHeal() {
        health.AddHealth(GlobalController.instance.gameSettings.specials.hpToHeal);
    }

    /// <summary>
    /// Простейший щит принцессы 
    /// </summary>
    internal void WonderWomanShield() {
        if (specialType == SpecialType.WonderWoman) {
            // Counts calls. With hitsToBlock 3, the third call spawns a shield and the count goes
            // back to zero.
            damageCounter++;
            if (damageCounter >= GlobalController.instance.gameSettings.specials.hitsToBlock) {
                damageCounter = 0;
                var shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.wwShield);
                // Placed at deathEffect's position and parented to this transform so the shield
                // follows the character.
                shield.transform.position = health.deathEffect.transform.position;
                shield.transform.rotation = transform.rotation;
                shield.transform.SetParent(transform);
                wwShield = shield.GetComponent<WonderShield>();
                shield.SetActive(true);
            }
        }
    }

    internal void WitcherShield() {
        if(specialType == SpecialType.Witcher) {
            // Does nothing while the current shield's collider is still on; a shield whose
            // collider is off gets replaced from the pool.
            if (witcherShield != null && witcherShield.col.enabled)
                return;
            var shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.witcherShieldPrefab);
            shield.transform.position = health.deathEffect.transform.position;
            shield.transform.rotation = transform.rotation;
            shield.transform.SetParent(transform);
            witcherShield = shield.GetComponent<WitcherShield>();
            shield.SetActive(true);
        }
    }

    /// <summary>
    /// Щит Аквамэна
    /// </summary>
    /// <param name="damageTaken"></param>
    /// <param name="damage"></param>
    internal void AquaMan(float damageTaken, out float damage) {
        // Full damage passes through unless the shield absorbs part, so the out value is set on
        // every path.
        damage = damageTaken;
        //Если щит есть и он включен
        if (specialType == SpecialType.Aquaman &&  aquaShield != null && aquaShield.activeSelf) {
            //Наносим урон 
            if (aquaManShieldHealth > 0 && health.alive) {
                // With shieldAbsorb 40 and 50 damage, the shield loses 20 and the character takes
                // 30. Shield health can go below zero.
                aquaManShieldHealth -= (damage * GlobalController.instance.gameSettings.specials.shieldAbsorb / 100f);
                damage = damage - (damage * GlobalController.instance.gameSettings.specials.shieldAbsorb / 100f);
                var shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.shieldHit);
                shield.transform.rotation = transform.rotation;
                shield.transform.position = health.deathEffect.transform.position;
                shield.SetActive(true);
            }
            // Checked after every hit while the shield is active, so a shield at zero or below is
            // stopped right away.
            if (aquaManShieldHealth <= 0)
                DisableWaterShield();
        }
    }

    /// <summary>
    /// Создание щита Аквамэна
    /// </summary>
    internal void SetAquaManShield() {
        // Each call restores full shield health and takes a fresh pooled shield object.
        aquaManShieldHealth = GlobalController.instance.gameSettings.specials.shieldHealth;
        aquaShield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.shield);
        aquaShield.transform.position = health.deathEffect.transform.position;
        aquaShield.transform.rotation = transform.rotation;
        aquaShield.transform.SetParent(transform);
        aquaShield.SetActive(true);
    }

    /// <summary>
    /// Отключение щита Аквамэна
    /// </summary>
    internal void DisableWaterShield() {
        if (aquaShield != null && aquaShield.activeSelf)
            aquaShield.GetComponentInChildren<ParticleSystem>().Stop();
    }

    internal void RickTeleport() {
        if (specialType != SpecialType.Rick)
            return;
        // When networked, only the owning client picks the spot; the others take part through the
        // RPC.
        if (Photon.Pun.PhotonNetwork.IsConnected && !health.photonView.IsMine)
            return;

        // Holding MaxValue in both coordinates means no free spot was found, and nothing happens.
        Vector2 pos = new Vector2(float.MaxValue, float.MaxValue);
        for (int i = 0; i < rickPositions.Count; i++) {
            // Uses the same 5-by-7 box, centred one unit below the point, as FindRickPoints, so a
            // spot that has filled up since it was sampled is skipped.
            if (Physics2D.OverlapBox(rickPositions[i] - new Vector2(0, 1), new Vector2(5, 7), 0, rickLayermask) == null) {
                pos = rickPositions[i];
                break;
            }
        }
        if (pos != new Vector2(float.MaxValue, float.MaxValue)) {
            if (Photon.Pun.PhotonNetwork.IsConnected)
                health.photonView.RPC("Teleport", Photon.Pun.RpcTarget.All, pos);
            else
                Teleport(pos);
        }
    }

    private IEnumerator FindRickPoints() {
        if (specialType != SpecialType.Rick)
            yield break;
        if (Photon.Pun.PhotonNetwork.IsConnected && !health.photonView.IsMine)
            yield break;
        if(levelBounds == null)
            levelBounds = GameObject.FindGameObjectWithTag("levelBounds").GetComponent<PolygonCollider2D>();

        // The level bounds come from the polygon's points after converting them to world space.
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;

        foreach (var item in levelBounds.points) {
            var itemWorld = levelBounds.transform.TransformPoint(item);
            if (itemWorld.x < minX)
                minX = itemWorld.x;
            if (itemWorld.x > maxX)
                maxX = itemWorld.x;
            if (itemWorld.y < minY)
                minY = itemWorld.y;
            if (itemWorld.y > maxY)
                maxY = itemWorld.y;
        }

        // Shrinks the area by 5 from the top and the sides and by 10 from the bottom before
        // sampling.
        maxY = maxY - 5;
        minY = minY + 10;
        maxX = maxX - 5;
        minX = minX + 5;

        // Each pass tries random points, one per frame, until the box is clear or cyclesToCheck
        // retries run out. A pass that runs out adds nothing, and the loop starts another pass
        // until seven spots are stored.
        while (rickPositions.Count < 7) {
            int cycles = 0;
            Vector2 newPosition = new Vector2(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
            var overCol = Physics2D.OverlapBox(newPosition - new Vector2(0, 1), new Vector2(5, 7), 0, rickLayermask);
            
            while (overCol != null) {
                cycles++;
                if (cycles > GlobalController.instance.gameSettings.specials.cyclesToCheck)
                    break;

                newPosition = new Vector2(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
                overCol = Physics2D.OverlapBox(newPosition - new Vector2(0, 1), new Vector2(5, 7), 0, rickLayermask);

                yield return null;
            }
            // cycles is only above the limit after the break, so every stored spot passed the
            // overlap test.
            if(cycles <= GlobalController.instance.gameSettings.specials.cyclesToCheck)
                rickPositions.Add(newPosition);

            yield return null;
        }
    }

    /// <summary>
    /// Run on every client through the RPC, or called directly when offline, so all copies show the
    /// same effects and movement.
    /// </summary>
    [Photon.Pun.PunRPC]
    private void Teleport(Vector2 newPos) {
        StartCoroutine(_Teleport(newPos));
    }

    private IEnumerator _Teleport(Vector2 newPos) {
        // isRickTeleporting is true only while this coroutine runs; rickTeleported stays true
        // afterwards.
        isRickTeleporting = true;
        rickTeleported = true;
        var effect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.teleport);
        // The portal effect appears 2.3 units to the right of the deathEffect position.
        effect.transform.position = health.deathEffect.transform.position + new Vector3(2.3f, 0, 0);
        effect.SetActive(true);

        //Disable Controls
        health.ChestRb().velocity = Vector2.zero;
        // The chest is stopped and made kinematic so physics does not fight the lerp, and player
        // input is switched off until the end.
        health.ChestRb().angularVelocity = 0;
        health.ChestRb().isKinematic = true;
        if (health.current.type == Ragdoll.Targets.TargetType.Player)
            health.pl.inputManager.disableControls = true;

        Vector3 thisPos = health.ChestRb().position;

        float time = 0;

        while (time < 1) {
            // time goes from 0 to 1 over rickMoveTime seconds while the chest slides from where it
            // started into the portal.
            time += Time.deltaTime / GlobalController.instance.gameSettings.specials.rickMoveTime;
            health.ChestRb().position = Vector3.Lerp(thisPos, effect.transform.position, time);
            yield return null;
        }
        effect.GetComponent<ParticleSystem>().Stop();
        var effect1 = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.portalExpl);
        effect1.transform.position = effect.transform.position;
        effect1.SetActive(true);

        // Only after the slide does the whole character jump to newPos, set upright. Its gun body
        // moves too, so the gun stays with the character.
        transform.position = newPos;
        transform.rotation = Quaternion.identity;
        if (health.current.type == Ragdoll.Targets.TargetType.Player) {
            if (health.pl.gunPos.gunRB != null)
                health.pl.gunPos.gunRB.position = newPos;
        }
        else
            if (health.bot.gunPos.gunRB != null)
            health.bot.gunPos.gunRB.position = newPos;

        // Physics and player input are turned back on only after the move, so the character cannot
        // act mid-teleport.
        health.ChestRb().isKinematic = false;
        if (health.current.type == Ragdoll.Targets.TargetType.Player)
            health.pl.inputManager.disableControls = false;
        isRickTeleporting = false;
    }
}
