/*
 * Runs a crawling projectile that follows terrain. Each physics step it casts two rays along its
 * local down to find ground, turns toward the averaged surface normal by a capped amount, and
 * drives itself sideways toward the explosion controller's target. Sideways rays let it climb
 * walls, and any ground or wall hit ends the in-flight ProjectileRotation. Touching a body-layer
 * collider plays the death animation and explodes through ExplosionCon, sent to every client over
 * Photon when connected. Velocity and trigger handling run only offline or on the master client.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
public class CrabController : MonoBehaviour
{
    public MovementRayProperties horizontalRayProperties;
    public MovementRayProperties downRayProperties;
    public float maxRotationDegrees = 0;
    public LayerMask defaultTerrainLayerMask;
    public ExplosionCon colCon;
    public Rigidbody2D rb;
    public float horSpeed;
    public Animator endAnim;
    public Animator moveAnim;
    bool touchedGround;
    Ragdoll.Arena.ProjectileRotation projectileRotation;
    /// <summary>
    /// Set by DeathAnim. It halts Movement, but PositionOnTerrain keeps aligning the rotation.
    /// </summary>
    bool stopped;
    public Collider2D trigger;
    TrailRenderer tr;
    PhotonView photonView;

    private void Awake()
    {
        colCon = GetComponent<ExplosionCon>();
        photonView = GetComponent<PhotonView>();
        tr = GetComponent<TrailRenderer>();
        projectileRotation = GetComponent<Ragdoll.Arena.ProjectileRotation>();
    }

    private void OnEnable()
    {
        // Clearing the trail keeps a reused pooled crab from drawing a line from its previous
        // position.
        tr.Clear();
        // The trigger stays off until EnableTrigger has waited colCon.startDamageDelay, so bodies
        // touched just after launch don't set it off.
        trigger.enabled = false;

        endAnim.enabled = false;
        moveAnim.enabled = true;
        touchedGround = false;

        projectileRotation.enabled = true;
        stopped = false;
        StartCoroutine(TimerDeathAnim());
        StartCoroutine(EnableTrigger());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        tr.Clear();
    }

    void Movement()
    {
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
            return;

        // The velocity is moved into local space so x runs along the surface and y into it, then
        // converted back after being overwritten.
        Vector3 velo = transform.InverseTransformDirection(rb.velocity);

        // Heads toward the target's x at horSpeed plus crabSpeedMod. For example, horSpeed 3 and
        // mod 1 with the target to the left gives -4.
        float horDir = colCon.targetTransform.position.x < transform.position.x ? -(horSpeed + colCon.crabSpeedMod) : (horSpeed + colCon.crabSpeedMod);

        // When local up has no upward component, as on a ceiling or an exactly vertical wall,
        // local right faces the other world way, so the sign is flipped to keep heading toward the
        // target.
        horDir = Vector2.Dot(transform.up, Vector2.up) > 0f ? horDir : -horDir;
        velo.x = horDir;
        // A constant -1 along local down presses the crab onto the surface, which keeps it on
        // walls and ceilings.
        velo.y = -1;
        rb.velocity = transform.TransformDirection(velo);
    }

    /// <summary>
    /// Returns true only when both downward rays hit terrain. While moving, a sideways ray in the
    /// direction of travel that hits a wall replaces one down hit, which tilts the averaged normal
    /// toward the wall so the crab climbs it.
    /// </summary>
    bool DoubleRaycastDown(MovementRayProperties movementRay, out RaycastHit2D leftHit, out RaycastHit2D rightHit)
    {
        Vector2 leftOrigin = transform.position + movementRay.originOffsetY * transform.up + transform.right * movementRay.distanceFromCenter;
        Vector2 rightOrigin = transform.position + movementRay.originOffsetY * transform.up - transform.right * movementRay.distanceFromCenter;

        leftHit = Physics2D.Raycast(leftOrigin, -transform.up, movementRay.rayLength, defaultTerrainLayerMask);
        rightHit = Physics2D.Raycast(rightOrigin, -transform.up, movementRay.rayLength, defaultTerrainLayerMask);

        // At zero velocity there is no travel direction, so only the downward rays count.
        if (rb.velocity.sqrMagnitude > 0)
        {
            float horizontalDot = Vector2.Dot(rb.velocity.normalized, transform.right.normalized);

            // Moving against local right uses LeftRay and replaces leftHit; otherwise a RightRay
            // hit replaces rightHit.
            if (horizontalDot < 0)
            {
                var rayHit = LeftRay();

                if (rayHit)
                {
                    leftHit = rayHit;
                }
            }
            else if (RightRay())
            {
                rightHit = RightRay();
            }
        }
        return leftHit && rightHit;
    }

    RaycastHit2D RightRay()
    {
        return Physics2D.Raycast(transform.position + horizontalRayProperties.originOffsetY * transform.up + transform.right * horizontalRayProperties.distanceFromCenter, transform.right, horizontalRayProperties.rayLength, defaultTerrainLayerMask);
    }

    RaycastHit2D LeftRay()
    {
        return Physics2D.Raycast(transform.position + horizontalRayProperties.originOffsetY * transform.up - transform.right * horizontalRayProperties.distanceFromCenter, -transform.right, horizontalRayProperties.rayLength, defaultTerrainLayerMask);
    }

    void PositionOnTerrain(RaycastHit2D leftHitInfo, RaycastHit2D rightHitInfo, float maxRotationDegrees)
    {
        // Averaging bends the crab around corners. For example, flat ground (0,1) and a wall
        // (-1,0) average to (-0.5,0.5), a 45 degree target tilt.
        Vector3 averageNormal = (leftHitInfo.normal + rightHitInfo.normal) / 2;
        Vector3 averagePoint = (leftHitInfo.point + rightHitInfo.point) / 2;

        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, averageNormal);
        // RotateTowards caps the turn for this step at maxRotationDegrees.
        Quaternion maxrot = Quaternion.RotateTowards(transform.rotation, targetRotation, maxRotationDegrees);

        // Only the z angle is applied because the body is a 2D rigidbody.
        rb.MoveRotation(maxrot.eulerAngles.z);

        if (!stopped)
        {
            Movement();
        }
    }
    void FixedUpdate()
    {
        if (DoubleRaycastDown(downRayProperties, out RaycastHit2D leftHit, out RaycastHit2D rightHit))
        {
            // The turn limit grows with speed. A speed of 4 allows 12 degrees per physics step, so
            // faster crabs follow the terrain more tightly.
            PositionOnTerrain(leftHit, rightHit, (horSpeed + colCon.crabSpeedMod) * 3f);

            if (projectileRotation.enabled)
            {
                DisableRotation();
            }
        }

        // Ground contact or any sideways wall hit ends the in-flight rotation. In this class it is
        // only re-enabled in OnEnable.
        if (projectileRotation.enabled)
        {
            if (RightRay() || LeftRay())
            {
                DisableRotation();
            }
        }
    }

    void DisableRotation()
    {
        projectileRotation.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
            return;

        var layers = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;

        // Tests whether the layer's bit is in the mask. For layer 8, 1 << 8 is 256, and OR-ing
        // leaves the mask unchanged only if that bit is already set.
        if (layers == (layers | (1 << other.gameObject.layer)))
        {
            if (PhotonNetwork.IsConnected)
            {
                // RpcTarget.All runs the death animation and explosion attempt on every client,
                // the sender included.
                photonView.RPC(nameof(ShowDeathAndExplode), RpcTarget.All);
            }
            else
            {
                ShowDeathAndExplode();
            }
        }
    }

    void DeathAnim()
    {
        stopped = true;
        endAnim.enabled = true;
        moveAnim.enabled = false;

    }

    IEnumerator TimerDeathAnim()
    {
        // Starts the end animation 0.35 s before timeToExplosion. For example, 3 s gives 2.65 s.
        yield return new WaitForSeconds(colCon.timeToExplosion - .35f);
        DeathAnim();
    }

    [PunRPC]
    void ShowDeathAndExplode()
    {
        // Coroutines can't start on an inactive object, so an RPC that arrives after the crab was
        // disabled is ignored.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(_ShowDeathAndExplode());
        }
    }

    IEnumerator _ShowDeathAndExplode()
    {
        DeathAnim();
        // The 0.4 s wait lets the end animation play. The explosion is skipped while the explosion
        // collider is already active.
        yield return new WaitForSeconds(.4f);

        if (!colCon.explosionCol.enabled)
        {
            colCon.ExplosionWithEffect();
        }
    }

    IEnumerator EnableTrigger()
    {
        yield return new WaitForSeconds(colCon.startDamageDelay);
        trigger.enabled = true;
    }

    /// <summary>
    /// Draws the same four rays the movement uses, so ray properties can be tuned in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        var d = downRayProperties;

        Vector2 leftOrigin = transform.position + d.originOffsetY * transform.up + d.distanceFromCenter * transform.right;
        Vector2 rightOrigin = transform.position + d.originOffsetY * transform.up - d.distanceFromCenter * transform.right;

        Gizmos.DrawRay(leftOrigin, -transform.up * d.rayLength);
        Gizmos.DrawRay(rightOrigin, -transform.up * d.rayLength);

        Gizmos.DrawRay(transform.position + horizontalRayProperties.originOffsetY * transform.up
            + transform.right * horizontalRayProperties.distanceFromCenter, transform.right * horizontalRayProperties.rayLength);
        Gizmos.DrawRay(transform.position + horizontalRayProperties.originOffsetY * transform.up
            - transform.right * horizontalRayProperties.distanceFromCenter, -transform.right * horizontalRayProperties.rayLength);
    }
}
