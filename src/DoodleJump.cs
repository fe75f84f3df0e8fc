/*
 * Turns its trigger collider into a launch pad. When a ragdoll part enters, it finds the owning
 * Player or Bot on the part or on its direct parent. It then starts that character's DoodleJump
 * coroutine with the pad's box, destination, force, side direction and suck steps. Parts on the
 * enemy layer try Bot first and fall back to Player. Parts on the body layer raise InTeleport
 * first and then look only for a Player. Characters that are already teleporting or dead are
 * skipped.
 */
using System;
using ArtificialIntelligence;
using Person;
using UnityEngine;

public class DoodleJump : MonoBehaviour
{
    private enum JumpDirection { Left, Right }

    [SerializeField] private JumpDirection enteringDirectionType;
    [SerializeField] private BoxCollider2D teleportBox;
    [SerializeField] private Transform destinationPoint;
    [SerializeField] private float suckSteps = 30f;
    [SerializeField] private float forceAmount = 10000f;

    /// <summary>
    /// Starts with an empty handler, so Invoke never needs a null check, even when nothing has
    /// subscribed.
    /// </summary>
    public event Action InTeleport = () => { };

    private void Awake()
    {
        // Forces the pad onto the Teleport layer at startup, whatever layer the scene gave it.
        if (gameObject.layer != LayerMask.NameToLayer("Teleport"))
            gameObject.layer = LayerMask.NameToLayer("Teleport");

        // Without an assigned box, the pad uses its own BoxCollider2D as the box it passes to the
        // jump.
        if (teleportBox == null)
            teleportBox = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var layerIndex = collision.gameObject.layer;

        switch (layerIndex)
        {
            case int _ when layerIndex == LayerMask.NameToLayer("enemyBody"):
                EnterEnemyInTeleport(collision);
                break;
            // InTeleport fires on every body-layer entry before the Player lookup. It also fires
            // for dead or already-teleporting players and for parts that carry no Player.
            case int _ when layerIndex == LayerMask.NameToLayer("body"):
                InTeleport.Invoke();
                EnterPlayerInTeleport(collision);
                break;
        }
    }

    private void EnterPlayerInTeleport(Collider2D collision)
    {
        var player = collision.gameObject.GetComponent<Player>();

        if (player == null && collision.gameObject.transform.parent != null)
            player = collision.gameObject.transform.parent.GetComponent<Player>();
        
        if (player != null)
        {
            // Skipping characters flagged as teleporting stops repeated entries, such as other
            // limbs of the same ragdoll, from starting a second jump while that flag is set.
            if (player.isTeleporting || !player.alive)
                return;
            // The coroutine runs on the player's own component, so it keeps going even if the pad
            // is later disabled.
            player.StartCoroutine(player.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
        }
    }

    private void EnterEnemyInTeleport(Collider2D collision)
    {
        var bot = collision.gameObject.GetComponent<Bot>();
        
        if (bot == null && collision.gameObject.transform.parent != null)
            bot = collision.gameObject.transform.parent.GetComponent<Bot>();
        
        if (bot != null)
        {
            if (bot.isTeleporting || !bot.alive)
                return;
            bot.StartCoroutine(bot.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
        }

        // Objects on the enemy layer that carry a Player instead of a Bot still get launched.
        if (bot == null)
        {
            var player = collision.gameObject.GetComponent<Player>();
            
            if (player == null && collision.gameObject.transform.parent != null)
                player = collision.gameObject.transform.parent.GetComponent<Player>();
            
            if (player != null)
            {
                if (player.isTeleporting || !player.alive)
                    return;
                player.StartCoroutine(player.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
            }
        }
    }

    private Vector2 VectorDirection()
    {
        // Left gives (-1, 0) and Right gives (1, 0); any other value also falls back to Right.
        return enteringDirectionType switch
        {
            JumpDirection.Left => Vector2.left,
            JumpDirection.Right => Vector2.right,
            _ => Vector2.right
        }; 
    }
}
