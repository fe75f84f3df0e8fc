/*
 * Pickup that gives a shield to the first body-layer collider touching it and then hides itself.
 * It finds the Health of the part that touched it, picks the upgrade data for this shield type,
 * takes the matching effect from the object pool, attaches that effect to the Health and
 * deactivates the pickup. Online, only the owner of the touched Health sends an RPC, so every
 * client applies the same shield; offline it is applied directly. isUp is reset on enable and
 * disable, so a pooled pickup can give a shield again.
 */
using ArtificialIntelligence.Events;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.HealthSystem;
using Ragdoll.Upgrades;
using UnityEngine;

public class Shield : MonoBehaviour
{ 
    public ShieldType type;
    [SerializeField]
    BoostData boostData;
    PhotonView photonView;

    bool isUp;

    private void OnEnable()
    {
        isUp = false;
    }

    private void OnDisable()
    {
        isUp = false;
    }

    private void Start()
    {
        photonView = GetComponent<PhotonView>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // isUp stops further body contacts from giving a shield again until the pickup is
        // re-enabled.
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)) && !isUp)
        {
            SetShield(other.gameObject);
            isUp = true;
        }
        // Offline, touching the walkable layer raises OnSpawnShield for this pickup for
        // EventManager listeners.
        if (!PhotonNetwork.IsConnected && GlobalController.instance.gameSettings.layerMask.walkableLayer == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
        {
            EventManager.OnSpawnShield(this);
        }
    }

    void SetShield(GameObject other)
    {
        Health h = null;
        // With a parent, Health is searched from this object upward; without one, only the object
        // itself is checked.
        if (other.transform.parent != null)
        {
            h = other.GetComponentInParent<Health>();
        }
        else
        {
            h = other.GetComponent<Health>();
        }
        if (PhotonNetwork.IsConnected)
        {
            // Each client sees the trigger, but only the client that owns the Health sends the
            // RPC, so one contact gives one broadcast.
            if (h.photonView.IsMine)
            {
                // Sends the target as its ViewID, so each client can look up its own copy of the
                // Health.
                photonView.RPC("SetShieldNetwork", RpcTarget.All, h.photonView.ViewID);
            }
        }
        else
        {
            SetShield(h);
        }
    }

    void SetShield(Health health)
    {
        EventManager.OnRaisedShield(this, health.current);
        ShieldUpgradeData shieldUpgrade;
        // The second argument is true only for player targets.
        if (health.current.type == Ragdoll.Targets.TargetType.Player)
        {
            shieldUpgrade = UpgradesData.Instance.GetUpgradeData(type, true);
        }
        else
        {
            shieldUpgrade = UpgradesData.Instance.GetUpgradeData(type, false);
        }
        GameObject shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.shieldEffects.GetMainEffect(x => x.type == type));
        health.SetShield(boostData, shieldUpgrade, shield, type);
        shield.transform.SetParent(health.transform);
        // The effect is placed at the deathEffect's position, and its local rotation is reset to
        // match the Health.
        shield.transform.position = health.deathEffect.transform.position;
        shield.transform.localRotation = Quaternion.identity;
        shield.SetActive(true);
        // Hiding the pickup also clears isUp through OnDisable.
        gameObject.SetActive(false);
    }

    [PunRPC]
    void SetShieldNetwork(int id)
    {
        Health h = PhotonView.Find(id).GetComponent<Health>();
        // Online, the upgrade flag depends on whether the target's owner is the local actor, not
        // on the target type.
        ShieldUpgradeData shieldUpgrade = UpgradesData.Instance.GetUpgradeData(type, GlobalController.instance.IsLocal(PhotonView.Find(id).Owner.ActorNumber));
        GameObject shield = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.shieldEffects.GetMainEffect(x => x.type == type));
        h.SetShield(boostData, shieldUpgrade, shield, type);
        shield.transform.SetParent(h.transform);
        shield.transform.position = h.deathEffect.transform.position;
        shield.transform.localRotation = Quaternion.identity;
        shield.SetActive(true);
        gameObject.SetActive(false);
    }
}
