/*
 * Drives a 2D ragdoll character made of rigidbodies and hinge joints. It reads input each frame,
 * applies balancing, braking and movement forces to the chest body in the physics step, mirrors
 * the body when the walking direction changes, and handles damage, death, portals, trampolines and
 * two boosts. Update retunes balance on every instance but reads input only for the owned one,
 * while FixedUpdate runs the physics chain in a fixed order only for the owner or when offline.
 * Shared flags such as jumping, touchGround, touchSide, jumpPressed and enableStop pass state
 * between those steps. When connected, direction flips and elbow-limit changes go out as Photon
 * RPCs so every client applies them, and offline the same methods are called directly.
 */
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityChan;
using UnityEngine;
using Ragdoll.Interfaces;
using Ragdoll.Targets;
using Managers;
using Ragdoll.HealthSystem;
using Ragdoll.Boosts;
using Utility;

namespace Person
{
    [RequireComponent(typeof(BoostCounter))]
    internal class Player : Health, IAnimation, IBalance, IMove, Itrampoline
    {
        #region Variables

        /// <summary>
        /// Set in Awake offline for a non-bot character and in MultiplayerSetup for the owned
        /// networked instance; being static, the last instance to assign it wins.
        /// </summary>
        public static GameObject LocalPlayerInstance;

        [Header("Character Legs Animation")]
        [SerializeField]
        internal Helpers.LegsAnimation legs;

        [Header("Character Animation")]
        [SerializeField]
        internal IAnimationProperties iAnimation;

        [Header("Balance")]
        [SerializeField]
        internal IBalanceProperties iBalance;

        [Header("Player")]
        [SerializeField]
        internal IMoveProperties iMove;

        [Header("Other Settings")]
        [SerializeField]
        internal InputManager inputManager;
        /// <summary>
        /// Its hasGun and twoHands flags decide whether elbow limits apply, and it is added to the
        /// observed components when connected.
        /// </summary>
        public GunPosition gunPos;

        /// <summary>
        /// Chest transform whose rotation MidAirRotationControl watches; filled in
        /// SetBodyColliders.
        /// </summary>
        private Transform chestT;
        private Coroutine jumpCo;
        private Collider2D[] bodyCol;
        /// <summary>
        /// Per-part contact reporters polled every physics step by SideCheckJump and
        /// CheckForPlatform.
        /// </summary>
        private ChildCollision[] childCol;

        /// <summary>
        /// Set by CheckForPlatform and read by CharacterGetUp to decide when the body may stand
        /// again.
        /// </summary>
        private bool touchGround;
        private bool canTramp = true;
        private bool enableStop = true;
        /// <summary>
        /// Set by Jump, SideCheckJump, SetTrampoline and both jet pack methods, and cleared only by
        /// CheckForPlatform when a part reports a walkable contact; while true, Jump ignores
        /// presses.
        /// </summary>
        private bool jumping = false;

        /// <summary>
        /// Working values of GetHeight, kept as fields between calls.
        /// </summary>
        protected float groundHeight;
        private float diff;
        private float dist;
        private float pullM;

        private RaycastHit2D groundHit;

        [SerializeField]
        internal bool flip = false;
        /// <summary>
        /// Held-direction flags written by InputHandler each Update and read by the physics steps.
        /// </summary>
        internal bool leftPressed;
        internal bool rightPressed;
        /// <summary>
        /// Latched: InputHandler only sets it true, and it stays set until Jump or SideCheckJump
        /// consumes it in a physics step, so a press seen in Update is not lost between fixed
        /// steps.
        /// </summary>
        internal bool jumpPressed;
        /// <summary>
        /// True while any part reports a side contact; it blocks the normal jump so SideCheckJump
        /// handles the press.
        /// </summary>
        private bool touchSide;
        private HingeJoint2D[] joints;
        internal HealthDamageManager hm;
        /// <summary>
        /// True for the whole of DoodleJump, up to 0.15 s after the exit push.
        /// </summary>
        internal bool isTeleporting;

        [SerializeField]
        internal BoostCounter boostCounter;
        internal bool isGravityBoost;
        internal bool isDjetBoost;

        /// <summary>
        /// Original gravity scale of each body part keyed by rigidbody name, filled once in Start
        /// and read back by DjetPackEnd; Dictionary.Add throws on two parts with the same name.
        /// </summary>
        private Dictionary<string, float> gravityHash = new Dictionary<string, float>();
        private Vector3 startScale;

        /// <summary>
        /// Seconds since braking was turned off by AfterPunch.
        /// </summary>
        private float stopTimer;
        #endregion

        #region Functions

        // Change limits to given for hinge joints
        public void ChangeJointLimit(HingeJoint2D[] hingeJoints, float min, float max)
        {
            // Applies one range to every joint in the array; used for elbows and knees when the
            // facing side changes.
            foreach (var joint in hingeJoints)
            {
                // JointAngleLimits2D is a struct, so the copy is edited and then assigned back;
                // editing it in place would change nothing.
                var limits = joint.limits;
                limits.min = min;
                limits.max = max;
                joint.limits = limits;
                // Setting a range also switches limits on, so a joint with limits off gets them
                // back here.
                if (!joint.useLimits)
                    joint.useLimits = true;
            }
        }

        // Setups legs animation
        public void FlipLegs()
        {
            legs.FlipLegs(flip);
        }

        // Flips character - use only before the game!
        public void InitializeAnimation()
        {
            // With a gun held, elbows keep their limits and LimitsSwitcher manages them instead.
            if (!gunPos.hasGun)
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowNormalMin, iAnimation.elbownNormalMax);

            // The knee range depends on facing: the normal pair for right, the flip pair for left.
            if (!flip)
                ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeNormalMin, iAnimation.kneeNormalMax);
            else
                ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeFlipMin, iAnimation.kneeFlipMax);

            foreach (var spr in iAnimation.spritesToFlip)
                spr.flipX = flip;
            // FlipTransforms is only needed when starting flipped; skipping it otherwise also
            // leaves the spring stiffness signs unchanged.
            if (flip)
                FlipTransforms();
            FlipLegs();
        }

        /// <summary>
        /// Called every Update from InputHandler for the owner. It checks only the first elbow
        /// joint's useLimits, so elbowJoints must not be empty, and it sends an RPC only when the
        /// state has to change, not every frame. Limits come off only for a two-handed gun and come
        /// back once no gun is held; a one-handed gun leaves them as they are.
        /// </summary>
        public void LimitsSwitcher()
        {
            if (alive)
            {
                // Disable limits
                if (gunPos.hasGun && iAnimation.elbowJoints[0].useLimits && gunPos.twoHands)
                {
                    // Photon RPCs need a connection, so offline the method is called directly.
                    if (!PhotonNetwork.IsConnected)
                    {
                        UseLimits(false);
                        return;
                    }

                    // RpcTarget.All includes the sender, so the owner applies the change through
                    // the RPC like every other client.
                    photonView.RPC("UseLimits", RpcTarget.All, false);

                    return;
                }

                // Enable limits
                if (!gunPos.hasGun && !iAnimation.elbowJoints[0].useLimits)
                {
                    if (!PhotonNetwork.IsConnected)
                    {
                        UseLimits(true);
                        return;
                    }

                    photonView.RPC("UseLimits", RpcTarget.All, true);
                }
            }
        }

        // Enable of disable hinge joint limits
        [PunRPC]
        private void UseLimits(bool b)
        {
            // Writes only joints whose state differs from the requested one.
            foreach (var item in iAnimation.elbowJoints)
            {
                if (item.useLimits != b)
                    item.useLimits = b;
            }
        }

        // Move to the right function when walking
        public void MoveLegs()
        {
            legs.MoveLegs();
        }

        // Make character sprite flipped to the left
        [PunRPC]
        public void MoveToTheLeft()
        {
            // flip is set first because the sprite loop and FlipTransforms read it.
            flip = true;

            // Limits for the elbows
            if (!gunPos.hasGun)
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowFlipMin, iAnimation.elbowFlipMax);

            // Limits for the knees
            ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeFlipMin, iAnimation.kneeFlipMax);

            foreach (var spr in iAnimation.spritesToFlip)
                spr.flipX = flip;
            // FlipTransforms negates spring stiffness on each call, so left and right turns must
            // alternate; InputHandler ensures this by turning only when the first sprite's flipX
            // disagrees with the pressed direction.
            FlipTransforms();
            FlipLegs();
        }

        // Make character sprite flipped to the right
        [PunRPC]
        public void MoveToTheRight()
        {
            flip = false;

            // Limits for the elbows
            if (!gunPos.hasGun)
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowNormalMin, iAnimation.elbownNormalMax);

            // Limits for the knees
            ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeNormalMin, iAnimation.kneeNormalMax);

            foreach (var spr in iAnimation.spritesToFlip)
                spr.flipX = flip;
            FlipTransforms();
            FlipLegs();
        }

        // Flips parts to the left or right side and also flips hair
        [PunRPC]
        private void FlipTransforms()
        {
            // Sets each scale x to exactly -1 or 1 instead of negating it, so repeated calls leave
            // the transforms in the same state.
            foreach (var item in iAnimation.transformToFlip)
            {
                var currentScale = item.localScale;
                if (flip)
                    currentScale.x = -1;
                else
                    currentScale.x = 1;
                item.localScale = currentScale;
            }

            // Negating stiffness reverses the direction in which the springs pull, matching the
            // mirrored body; unlike the scale change this flips again on every call.
            if (iAnimation.springManager != null)
            {
                foreach (var spMg in iAnimation.springManager)
                {
                    spMg.stiffnessForce *= -1;
                    spMg.UpdateStiffnessForce();
                }
            }
        }

        // User input control
        private void InputHandler()
        {
            // Both direction flags are overwritten each frame, while jumpPressed is only ever
            // raised here.
            inputManager.MoveToTheLeft(out leftPressed);
            inputManager.MoveToTheRight(out rightPressed);
            if (inputManager.Jump())
                jumpPressed = true;
            // Stops all the horiontal movementin both directions
            if (alive == false)
            {
                leftPressed = false;
                rightPressed = false;
                jumpPressed = false;
            }
            // Flips character depending on side walk
            if (leftPressed && !iAnimation.spritesToFlip[0].flipX)
            {
                if (PhotonNetwork.IsConnected)
                    photonView.RPC(nameof(MoveToTheLeft), RpcTarget.All);
                else
                    MoveToTheLeft();
            }
            else if (rightPressed && iAnimation.spritesToFlip[0].flipX)
            {
                if (PhotonNetwork.IsConnected)
                    photonView.RPC(nameof(MoveToTheRight), RpcTarget.All);
                else
                    MoveToTheRight();
            }

            LimitsSwitcher();
        }

        // Animation when walking
        private void WalkAnimationHandler()
        {
            // Leg stepping runs only while a direction is held and the ground ray hits.
            if (leftPressed || rightPressed)
            {
                if (iBalance.isGroundHit == true)
                    MoveLegs();
            }
        }

        // Raycast down to get height on floor
        public void GetHeight()
        {
            // With ground checking off (boosts, death) the character reports no ground hit and
            // gets no height-keeping force.
            if (iBalance.checkGround == false)
            {
                iBalance.isGroundHit = false;
                return;
            }
            if (alive)
            {
                // The ray reaches only desiredHeight below the root, so ground farther away counts
                // as no hit.
                groundHit = Physics2D.Raycast(transform.position, Vector2.down, iBalance.desiredHeight, GlobalController.instance.gameSettings.layerMask.walkableLayer);
                // RaycastHit2D converts to true when a collider was hit.
                iBalance.isGroundHit = groundHit;
                if (iBalance.maintainHeight)
                {
                    if (groundHit)
                    {
                        groundHeight = groundHit.point.y;
                        // Error between target height (ground plus desiredHeight) and predicted
                        // height (position plus vertical velocity times leadTime). Example: ground
                        // y 0, desiredHeight 1, root y 0.8, vertical velocity 0 gives diff 0.2.
                        diff = groundHeight + iBalance.desiredHeight - (transform.position.y + iBalance.chestRb.velocity.y * iBalance.leadTime);
                        dist = Mathf.Abs(diff);
                        // Force scales linearly up to an error of 0.3 and is full beyond it; the
                        // example's 0.2 gives 0.667, and with pullUpForce 10 and deltaTime 0.02
                        // the upward impulse is about 0.133.
                        pullM = Mathf.Clamp01(dist / 0.3f);
                        iBalance.chestRb.AddForce(new Vector3(0, Mathf.Sign(diff) * iBalance.pullUpForce * pullM * Time.deltaTime), ForceMode2D.Impulse);
                    }
                }
            }
        }

        // Keeping chest above ground
        public void KeepUpRight()
        {
            if (alive)
            {
                if (iBalance.keepUpRight == true)
                {
                    // Opposite forces at points uprightOffset above and below the root produce a
                    // torque that turns the chest toward vertical. Their net lift is
                    // additionalUpwardForce: with the defaults, +20 above and -10 below leave +10
                    // upward.
                    iBalance.chestRb.AddForceAtPosition(new Vector3(0, iBalance.uprightForce + iBalance.additionalUpwardForce), transform.TransformPoint(new Vector3(0, iBalance.uprightOffset)), ForceMode2D.Force);
                    iBalance.chestRb.AddForceAtPosition(new Vector3(0, -iBalance.uprightForce), transform.TransformPoint(new Vector3(0, -iBalance.uprightOffset)), ForceMode2D.Force);
                }

                // Scales angular velocity each step by 1 - deltaTime * dampenAngularForce; for
                // example 10 at deltaTime 0.02 keeps 80 percent. Zero turns damping off.
                if (iBalance.dampenAngularForce > 0f)
                    iBalance.chestRb.angularVelocity *= 1f - Time.deltaTime * iBalance.dampenAngularForce;
            }
        }

        // Mid air animation balance
        public void MidAirBalance()
        {
            if (alive)
            {
                // Falling or grounded uses the down values and rising in the air uses the mid-air
                // values; on ground, the next check then overrides only the upright force with the
                // standing value, so the order matters.
                if (iBalance.chestRb.velocity.y <= 0 || iBalance.isGroundHit)
                {
                    iBalance.uprightForce = iBalance.downUpRightForce;
                    foreach (var item in iMove.legsSJ)
                        item.frequency = iBalance.downSpringFreq;
                }
                else
                {
                    iBalance.uprightForce = iBalance.midAirUpRightForce;
                    foreach (var item in iMove.legsSJ)
                        item.frequency = iBalance.midAirSpringFreq;
                }

                if (iBalance.isGroundHit)
                    iBalance.uprightForce = iBalance.standUpRightForce;
            }
        }

        // Mid air rotation if player jumps by himself
        public void MidAirRotationControl()
        {
            if (alive)
            {
                if (iBalance.maintainHeight)
                {
                    if (jumping)
                    {
                        // rotation.z is the quaternion component sin(angle/2), so beyond ±0.5 the
                        // chest has turned more than 60 degrees. Dropping maintainHeight also
                        // drops keepUpRight at the next Update, so the body goes limp until
                        // CharacterGetUp restores it.
                        if (chestT.rotation.z < -0.5 || chestT.rotation.z > 0.5)
                        {
                            iBalance.maintainHeight = false;
                        }
                    }
                }
            }
        }

        // Get up on ground
        public void CharacterGetUp()
        {
            if (alive)
            {
                if (leftPressed || rightPressed)
                {
                    // Standing resumes only when a direction is held while a part touches walkable
                    // ground.
                    if (iBalance.maintainHeight == false && touchGround == true)
                    {
                        iBalance.maintainHeight = true;
                    }
                }
            }
        }

        // Movement stop when idle
        public void CharacterStop()
        {
            if (alive)
            {
                if (enableStop)
                {
                    // Braking applies only on the ground with no direction held, and not within
                    // the window after AfterPunch.
                    if (iBalance.isGroundHit == true && leftPressed == false && rightPressed == false)
                    {
                        // Moves x velocity toward zero by stopVel per physics step and snaps to
                        // zero instead of crossing it. Example with stopVel 2: vx 5 becomes 3, and
                        // vx 0.5 becomes 0; y is never touched.
                        if (iBalance.chestRb.velocity.x != 0) // Stop when idle
                        {
                            if (iBalance.chestRb.velocity.x > 0) // Stop when idle to the right
                            {
                                if (iBalance.chestRb.velocity.x - iMove.stopVel < 0)
                                    iBalance.chestRb.velocity = new Vector2(0, iBalance.chestRb.velocity.y);
                                else
                                    iBalance.chestRb.velocity = iBalance.chestRb.velocity - new Vector2(iMove.stopVel, 0);
                            }
                            else // Stop when idle to the left
                            {
                                if (iBalance.chestRb.velocity.x + iMove.stopVel > 0)
                                    iBalance.chestRb.velocity = new Vector2(0, iBalance.chestRb.velocity.y);
                                else
                                    iBalance.chestRb.velocity = iBalance.chestRb.velocity + new Vector2(iMove.stopVel, 0);
                            }
                        }
                    }
                }
            }
        }

        // Stop timer after punch
        private void CharacterStopTimer()
        {
            if (enableStop == false)
            {
                // Counts up only while braking is off and turns it back on once the global
                // charStopTimer is exceeded, so a punch knockback is not braked away at once.
                stopTimer += Time.deltaTime;

                if (stopTimer > GlobalController.instance.gameSettings.charStopTimer)
                {
                    enableStop = true;
                    stopTimer = 0f;
                }
            }
        }

        // Disable stop feature after punch
        internal void AfterPunch()
        {
            // Restarting the timer means each new punch gives a full window without braking.
            stopTimer = 0;
            enableStop = false;
        }

        // Walking 
        public void SideMovement()
        {
            if (!alive) return;

            if (isDjetBoost == false && isGravityBoost == false) // without dron boost
            {
                // When Extensions.IsEditor() reports true, the keys give a fixed force each, so
                // holding both cancels out; otherwise the analog horizontal axis scales the force.
                if (Extensions.IsEditor())
                {
                    if (rightPressed)
                        iBalance.chestRb.AddForce(Vector2.right * iMove.horSpeed);

                    if (leftPressed)
                        iBalance.chestRb.AddForce(Vector2.left * iMove.horSpeed);
                }
                else if (rightPressed || leftPressed)
                {
                    iBalance.chestRb.AddForce(new Vector2(inputManager.GetHorizontalMovement(), 0f) * iMove.horSpeed);
                }
            }
            else // with dron boost
            {
                // During either boost the joystick's full 2D direction is used, so the character
                // can also be pushed vertically.
                iBalance.chestRb.AddForce(inputManager.GetJoystickMovement() * iMove.horSpeed);

                // stop the body
                if (isDjetBoost && inputManager.GetJoystickMovement() == Vector2.zero)
                    iBalance.chestRb.velocity = Vector2.zero;
            }
        }

        // Jumping
        public void Jump(Vector2 direction)
        {
            // A side contact blocks this jump, and jumpPressed stays latched so SideCheckJump can
            // use it.
            if (jumpPressed && alive && !touchSide)
            {
                // While already jumping, the press is consumed with no effect, so there is no air
                // jump until ground contact clears jumping.
                if(!jumping)
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.jumpAudio);
                    // Vertical velocity is set outright to jumpForce, not added, so take-off
                    // height does not depend on prior falling speed; x velocity is kept.
                    iBalance.chestRb.velocity = new Vector2(iBalance.chestRb.velocity.x, iMove.jumpForce);
                    jumping = true;
                    // A new jump restarts the 0.1 s timer instead of running two at once.
                    if (jumpCo != null)
                        StopCoroutine(jumpCo);
                    jumpCo = StartCoroutine(JumpTimer(direction));
                }
                jumpPressed = false;
            }
        }

        // Wall jump check
        private void SideCheckJump()
        {
            // Stops at the first part reporting a side contact; touchSide ends false only after
            // all parts report none, and with no parts it keeps its old value.
            for (int x = 0; x < childCol.Length; x++)
            {
                if (childCol[x].touchSide)
                {
                    touchSide = true;
                    if(jumpPressed && alive)
                    {
                        if (childCol[x].collision != null)
                        {
                            // Launches diagonally away using the horizontal axis: axis -1 with
                            // sideJumpVel 8 gives velocity (-8, 8), and axis 0 gives a straight-up
                            // jump.
                            iBalance.chestRb.velocity = new Vector2(inputManager.GetHorizontalMovement(), 1f) * iMove.sideJumpVel;
                            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.jumpAudio);
                        }
                        // The press is consumed and jumping set even when no collision object is
                        // stored, in which case no launch happens.
                        jumpPressed = false;
                        jumping = true;
                    }
                    break;
                }
                else
                    touchSide = false;
            }
        }

        // Portal on contact
        internal IEnumerator DoodleJump(BoxCollider2D teleportCollider, Transform destinationPoint, float forceAmount, Vector2 vectorDirection, float suckSteps)
        {
            // Runs as a coroutine started elsewhere. It makes all parts kinematic, slides the
            // chest horizontally into the portal, restores physics, puts the parts to sleep, moves
            // the root to the destination x, wakes them, and pushes the chest out.
            if (!alive) yield break;

            isTeleporting = true;

            // plug physics
            foreach (var rb in bodyRB)
            {
                rb.isKinematic = true;
            }

            // time adjust
            float differences, i, step;

            // teleporting to the right or to the left
            if (vectorDirection.x > 0)
            {
                // Distance is measured toward the portal, so it is positive when the portal lies
                // in the travel direction; otherwise the loop below is skipped. Example: portal x
                // 5, chest x 3, suckSteps 4 gives step 0.5 and four moves, one per frame.
                differences = teleportCollider.attachedRigidbody.position.x - iBalance.chestRb.position.x;
                step = differences / suckSteps;
                i = 0;
                // move body into source point
                while (i < differences)
                {
                    // MovePosition moves the kinematic chest without physics pushing back; only
                    // the chest is moved here.
                    iBalance.chestRb.MovePosition(new Vector3(iBalance.chestRb.position.x + step, iBalance.chestRb.position.y));
                    yield return Time.fixedDeltaTime;
                    i += step;
                }
            }
            else
            {
                differences = iBalance.chestRb.position.x - teleportCollider.attachedRigidbody.position.x;
                step = differences / suckSteps;
                i = 0;
                // move body into source point
                while (i < differences)
                {
                    iBalance.chestRb.MovePosition(new Vector3(iBalance.chestRb.position.x - step, iBalance.chestRb.position.y));
                    yield return Time.fixedDeltaTime;
                    i += step;
                }
            }

            // return physics
            foreach (var rb in bodyRB)
            {
                rb.isKinematic = false;
            }

            // a frame needed to move
            yield return Time.fixedDeltaTime;

            // stop parts to prevent pushing from the source point
            foreach (var rb in bodyRB)
            {
                // Sleeping clears motion picked up while sliding so it does not carry over to the
                // destination.
                rb.Sleep();
            }

            // move body into destination point
            transform.position = new Vector2(destinationPoint.position.x, iBalance.chestRb.position.y);

            // a frame needed to move
            yield return Time.fixedDeltaTime;

            // returning move
            foreach (var rb in bodyRB)
            {
                rb.WakeUp();
            }

            // The gun has its own rigidbody, so it is moved to the root separately while asleep.
            if (gunPos.hasGun)
            {
                gunPos.gunRB.Sleep();
                gunPos.gunRB.transform.position = transform.position;
                gunPos.gunRB.WakeUp();
            }

            // Exit push along the portal direction; it happens after the parts are awake, since a
            // sleeping body would not move.
            ChestRB().AddForce(vectorDirection * forceAmount);

            // Stays marked as teleporting for 0.15 s after the push.
            yield return new WaitForSeconds(0.15f);

            isTeleporting = false;
        }

        // Trampoline interface get
        public bool CanTramp()
        {
            return canTramp;
        }

        /// <summary>
        /// Each call starts its own cooldown; the first to finish sets canTramp true, even if a
        /// later one is still running.
        /// </summary>
        public void SetTrampoline()
        {
            jumping = true;
            StartCoroutine(TrampTimer());
        }

        // Returns chest rb
        public Rigidbody2D ChestRB()
        {
            return iBalance.chestRb;
        }

        // Set booleans for platform check
        private void CheckForPlatform()
        {
            // Runs last in FixedUpdate; any part touching walkable ground counts as grounded and
            // clears jumping.
            for (int x = 0; x < childCol.Length; x++)
            {
                if (childCol[x].touchWalkable)
                {
                    touchGround = true;
                    jumping = false;
                    break;
                }
                else
                    touchGround = false;
            }
        }

        // Setting limit for horizontal movement
        private void ClampHorizontalVelocity()
        {
            // A soft limit: beyond ±maxVelX, velocity is pulled back by stopVel per step. Example:
            // maxVelX 6, stopVel 2, vx 7 becomes 5.
            if (iBalance.chestRb.velocity.x < -iMove.maxVelX)
                iBalance.chestRb.velocity += new Vector2(iMove.stopVel, 0f);
            else if (iBalance.chestRb.velocity.x > iMove.maxVelX)
                iBalance.chestRb.velocity -= new Vector2(iMove.stopVel, 0f);
        }

        // Inside jump timer
        public IEnumerator JumpTimer(Vector2 direction)
        {
            // Keeps jumping true every frame for 0.1 s, so a ground contact still reported just
            // after take-off, which CheckForPlatform clears, is overwritten during that window.
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            float t = 0;
            while (t < 0.1f)
            {
                jumping = true;
                t += Time.deltaTime;
                yield return wait;
            }
            jumpCo = null;
        }

        // Trampoline counter
        IEnumerator TrampTimer()
        {
            var t = 0f;
            // canTramp stays false until the global trampolineCooldown has elapsed, counted one
            // frame at a time.
            while (t < GlobalController.instance.gameSettings.trampolineCooldown)
            {
                canTramp = false;
                t += Time.deltaTime;
                yield return null;
            }
            canTramp = true;
        }

        // Taking damage for Player
        public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            // The damage sound is skipped while the thorns sound is playing.
            base.TakeDamage(damageTaken, col, deathForce);
            if(!AudioManager.instance.isThornsPlaying)
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.damageAudio);

            // At zero health or below, the first contact gives the death hit point and normal;
            // without a collision both are zero, and Death then pushes along the current motion.
            if (GetHealth() <= 0f)
            {
                if (col != null)
                    Death(col.GetContact(0).point, col.GetContact(0).normal, deathForce);
                else
                    Death(Vector2.zero, Vector2.zero, deathForce);
            }
        }

        [PunRPC]
        public override void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
            // The network path has no collision, so the hit point and normal come in as arguments.
            base.TakeDamage(damageTaken, null, deathForce);
            if (!AudioManager.instance.isThornsPlaying)
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.damageAudio);

            if (GetHealth() <= 0f)
                Death(hitPoint, normal, deathForce);
        }

        // Death when no health
        private void Death(Vector2 point, Vector2 normal, float deathForce)
        {
            // The alive check makes further calls no-ops after the first death.
            if (alive)
            {
                //Disable Syncronizaton
                photonView.Synchronization = ViewSynchronization.Off;

                // Turning synchronization off stops this view from exchanging state over the
                // network, so each client simulates the falling body on its own.
                DisableShields();
                
                //Blood
                if (deathEffect != null)
                {
                    GGManager.Log("Player Death");

                    if (GGManager.isTest == false)
                    {
                        deathEffect.GetComponent<ParticleSystem>().Play();
                    }
                }
                // With ground checks, height keeping and uprighting off, the ragdoll falls freely.
                iBalance.checkGround = false;
                iBalance.maintainHeight = false;
                iBalance.keepUpRight = false;
                inputManager.enabled = false;
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.deathAudio);

                if (gunPos.hasGun)
                    gunPos.DropGun();
                gunPos.enabled = false;

                alive = false;

                // With a hit point, the impulse pushes away from the hit surface at that point;
                // otherwise it follows the current motion, and at zero velocity the normalized
                // vector is zero, so no push is applied.
                if (point != Vector2.zero && normal != Vector2.zero)
                    iBalance.chestRb.AddForceAtPosition(-normal * deathForce, point, ForceMode2D.Impulse);
                else
                    iBalance.chestRb.AddForce(iBalance.chestRb.velocity.normalized * deathForce, ForceMode2D.Impulse);

                // In the tutorial the body stays whole and no screenshot is taken; otherwise
                // joints break 0.1 s after death.
                if (!hm.tutorial)
                {
                    Invoke(nameof(Dissect), 0.1f);
                    GlobalController.instance.screenshot.TakeScreenshot();
                }
            }
        }

        // Breaking joints after death 
        private void Dissect()
        {
            // SHUFFLE 
            for (int i = 0; i < joints.Length; i++) // randomly brak joints to make death look different
            {
                // Fisher–Yates shuffle, so the first N joints that BreakJoints disables form a
                // random set.
                var tempHJ = joints[i];
                int rand = UnityEngine.Random.Range(i, joints.Length);
                joints[i] = joints[rand];
                joints[rand] = tempHJ;
            }
            // less damage =  less joints destroy
            if (GetLastDamage() > 0f && GetLastDamage() <= 10f)
            {
                BreakJoints(2);
            }
            else if (GetLastDamage() > 10f && GetLastDamage() <= 20f)
            {
                BreakJoints(4);
            }
            else BreakJoints(joints.Length);
        }

        private void BreakJoints(int amount)
        {
            // amount must not exceed joints.Length, or indexing throws.
            for (int i = 0; i < amount; i++)
            {
                joints[i].enabled = false;
            }
            // Leg springs are always turned off, however many joints break.
            foreach (var item in iMove.legsSJ)
            {
                item.enabled = false;
            }
        }

        // Get chest RB and get collider lists
        private void SetBodyColliders()
        {
            // Needs iBalance.chestRb assigned in the inspector.
            chestT = iBalance.chestRb.transform;
            bodyCol = GetComponentsInChildren<Collider2D>();
            childCol = GetComponentsInChildren<ChildCollision>();
        }

        private void SetCurrentPlayer()
        {
            // Offline only: registers this character as the current player target when its type is
            // Player.
            if (hm != null && current.type == TargetType.Player)
                hm.currentPlayerTarg = current;
        }
        #endregion

        #region Inspector Copyable 

        public override void OnValidate()
        {
            // Fills the editor reference from the required component when it is empty.
            if (boostCounter == null)
                boostCounter = gameObject.GetComponent<BoostCounter>();
        }
        #endregion

        #region Unity functions

        // Activates on awake
        private void Awake()
        {
            // photonView must be set before MultiplayerSetup and the ownership checks use it.
            photonView = PhotonView.Get(this);
            MultiplayerSetup();

            // The camera follows the owned player online, or any non-bot offline.
            if ((PhotonNetwork.IsConnected && photonView.IsMine) || (!PhotonNetwork.IsConnected && current.type != TargetType.Bot))
            {
                if (FindObjectOfType<CameraGroupSetup>() != null)
                    FindObjectOfType<CameraGroupSetup>().SetCameraPosition(transform);
            }

            if (!PhotonNetwork.IsConnected && current.type != TargetType.Bot)
                LocalPlayerInstance = this.gameObject;

            if(boostCounter == null)
            {
                boostCounter = GetComponent<BoostCounter>();
            }
        }

        // Activates on start
        private void Start()
        {
            // bodyRB is filled here and used by HashGravityes, the boosts and DoodleJump, so those
            // need Start to have run.
            pl = this;

            // Get rigidbody2D from every part of the body
            bodyRB = GetComponentsInChildren<Rigidbody2D>();

            // Recorded lossy scale that Update restores whenever the root has no parent.
            startScale = transform.lossyScale;
            startHealth = health;
            legs.InitializeLegs();
            InitializeAnimation();
            SetBodyColliders();
            joints = GetComponentsInChildren<HingeJoint2D>();
            hm = FindObjectOfType<HealthDamageManager>();

            // Online, MpHudLayerSetup registers the HUD and current target instead of
            // SetCurrentPlayer.
            if (PhotonNetwork.IsConnected)
                MpHudLayerSetup();
            else
                SetCurrentPlayer();

            HashGravityes();
        }

        // Every frame
        private void Update()
        {
            // Enableing upriht if maintain height true
            if (!isDjetBoost)
            {
                // Uprighting follows height keeping, except during the jet pack, where it stays as
                // DjetPack left it.
                iBalance.keepUpRight = iBalance.maintainHeight;
            }

            // With no parent, local and lossy scale are equal, so this undoes any scale left over
            // from a former parent.
            if (transform.parent == null && transform.lossyScale != startScale)
                transform.localScale = startScale;

            // Balance tuning runs on every client, while input below runs only for the owner or
            // offline.
            MidAirBalance();
            MidAirRotationControl();

            if (!photonView.IsMine && PhotonNetwork.IsConnected)
                return;

            InputHandler();
        }

        // Fixed update
        private void FixedUpdate()
        {
            if (!photonView.IsMine && PhotonNetwork.IsConnected)
                return;

            // Order matters: height and uprighting, then braking, movement, the wall check before
            // Jump so touchSide is current, then ground detection last, ahead of the next step's
            // jump.
            WalkAnimationHandler();
            GetHeight();
            KeepUpRight();
            CharacterStopTimer();
            CharacterStop();
            SideMovement();
            SideCheckJump();
            CharacterGetUp();
            Jump(iMove.directionNull);
            CheckForPlatform();
            if (alive)
                ClampHorizontalVelocity();
        }
        #endregion

        internal float HealthAmount()
        {
            return GetHealth();
        }

        #region Multiplayer Pun2

        // General photonview setup
        private void MultiplayerSetup()
        {
            // If photonview is running, setup network componets to photonview
            if (PhotonNetwork.IsConnected)
            {
                // Replaces the observed list with every child rigidbody view plus the gun
                // position.
                photonView.ObservedComponents.Clear();
                photonView.ObservedComponents.AddRange(GetComponentsInChildren<PhotonRigidbody2DView>());
                photonView.ObservedComponents.Add(gunPos);

                if (photonView.IsMine)
                    LocalPlayerInstance = this.gameObject;
            }
            // If photonview is not running, remove photonview components
            else
            {
                // Offline those views are disabled, because there is no network to sync them.
                foreach (var item in GetComponentsInChildren<PhotonRigidbody2DView>())
                {
                    item.enabled = false;
                }
            }
        }

        // Adds HUD when multiplayer
        private void MpHudLayerSetup()
        {
            // Builds this character's HUD entry; it needs hm, so Start sets it first.
            HealthStruct hs = new HealthStruct();
            hs.heathClass = this;

            // Left and right side settup for health and win icon based on actorID0 > left
            if (photonView.OwnerActorNr == 1)
            {
                hs.healthUI = hm.leftHealth;

                foreach (var transf in GetComponentsInChildren<Transform>())
                {
                    transf.gameObject.layer = GlobalController.instance.gameSettings.layerMask.bodyLayer;
                }
            }
            else
            {
                hs.healthUI = hm.rightHealths[0];

                foreach (var transf in GetComponentsInChildren<Transform>())
                {
                    transf.gameObject.layer = GlobalController.instance.gameSettings.layerMask.enemyBodyLayer;
                }
            }

            hs.healthUI.fillImage.enabled = true;
            hs.healthUI.healthIcon.enabled = true;

            // Setting of win icon
            if (PlayerGlobalSettings.Instance.matchData.ContainsKey(photonView.OwnerActorNr) && PlayerGlobalSettings.Instance.matchData[photonView.OwnerActorNr] > 0)
                hs.healthUI.win1Icon.sprite = hm.winImage;
            else
                hs.healthUI.win1Icon.sprite = hm.notWinImage;
            hs.healthUI.EnableImages();

            // Update net currentPlayerTarg
            if (photonView.IsMine)
                hm.currentPlayerTarg = current;

            hs.healthUI.healthIcon.sprite = UIImage;

            hm.FillDamageDict(current);
            // Dictionary.Add throws if this target already has an entry.
            hm.healthDict.Add(current, hs);
        }
        #endregion

        #region Boosts

        private void HashGravityes()
        {
            // Done once in Start, so DjetPackEnd restores the scales found at start.
            foreach (var rb in bodyRB)
            {
                gravityHash.Add(rb.name, rb.gravityScale);
            }
        }
        internal void GravityPack()
        {
            // Only turns off ground checks; SideMovement then switches to joystick forces while
            // gravity stays on.
            iBalance.checkGround = false;
            isGravityBoost = true;
        }
        internal void GravityPackEnd()
        {
            isGravityBoost = false;
            iBalance.checkGround = true;
        }

        internal void DjetPack()
        {
            iBalance.checkGround = false;
            isDjetBoost = true;
            jumping = true;
            // Zero gravity on every part plus strong angular damping let the joystick fly the
            // body.
            iBalance.dampenAngularForce = 250;
            foreach (var rb in bodyRB)
            {
                rb.gravityScale = 0f;
            }
        }
        internal void DjetPackEnd()
        {
            jumping = true;
            isDjetBoost = false;
            iBalance.checkGround = true;
            iBalance.dampenAngularForce = 0;
            foreach (var rb in bodyRB)
            {
                // Restores each part's gravity by name; a name missing from the table gets 0.
                rb.gravityScale = gravityHash.FirstOrDefault(x => x.Key == rb.name).Value;
            }
        }
        #endregion

        #region Inspector fields
        /// <summary>
        /// Joints, sprites and per-facing limit ranges used by the flip and limit methods.
        /// </summary>
        [Serializable]
        internal class IAnimationProperties
        {
            [SerializeField]
            internal SpriteRenderer[] spritesToFlip;
            [SerializeField]
            internal Transform[] transformToFlip;
            [SerializeField]
            internal SpringManager[] springManager;
            [SerializeField]
            internal HingeJoint2D[] elbowJoints;
            [SerializeField]
            internal HingeJoint2D[] kneeJoints;

            [SerializeField]
            internal float elbowNormalMin = 0f;
            [SerializeField]
            internal float elbownNormalMax;
            [SerializeField]
            internal float elbowFlipMin;
            [SerializeField]
            internal float elbowFlipMax = 0f;

            [SerializeField]
            internal float kneeNormalMin;
            [SerializeField]
            internal float kneeNormalMax;
            [SerializeField]
            internal float kneeFlipMin;
            [SerializeField]
            internal float kneeFlipMax;
        }

        [Serializable]
        internal class IBalanceProperties
        {
            [SerializeField]
            internal Rigidbody2D chestRb;
            /// <summary>
            /// Shown in the inspector but overwritten by GetHeight every physics step.
            /// </summary>
            [SerializeField]
            internal bool isGroundHit;
            [SerializeField]
            internal float dampenAngularForce;
            [SerializeField]
            internal float midAirUpRightForce;
            [SerializeField]
            internal float downUpRightForce;
            [SerializeField]
            internal float standUpRightForce;
            [SerializeField]
            internal float midAirSpringFreq;
            [SerializeField]
            internal float downSpringFreq;

            [SerializeField]
            internal float desiredHeight = 1f; // Height distance from ground for maintaining whilst standing upright
            [SerializeField]
            internal float pullUpForce = 10f; // Pull up force to keep above ground
            [SerializeField]
            internal float leadTime = 0.3f; // In seconds; pretend character exactly where they'll be this number of seconds in the future for pulling above ground

            [SerializeField]
            internal bool maintainHeight = true;
            /// <summary>
            /// Not serialized; starts true and is turned off by death and both boosts.
            /// </summary>
            internal bool checkGround = true;
            [SerializeField]
            internal bool keepUpRight = true;

            [SerializeField]
            internal float uprightForce = 10f;
            [SerializeField]
            internal float uprightOffset = 1.45f; // Offset from chest (measure from centre) to put upright force on it to keep it upright
            [SerializeField]
            internal float additionalUpwardForce = 10f;

        };

        [Serializable]
        internal class IMoveProperties
        {
            /// <summary>
            /// Not serialized; zero vector passed to Jump each physics step.
            /// </summary>
            internal Vector2 directionNull = Vector2.zero;

            [SerializeField]
            internal SpringJoint2D[] legsSJ;
            [SerializeField]
            internal float stopVel;
            [SerializeField]
            internal float horSpeed;
            [SerializeField]
            internal float maxVelX;
            [SerializeField]
            internal float jumpForce;
            [SerializeField]
            internal float sideJumpVel;
        };
        #endregion
    }
}
