/*
 * Drives a ragdoll AI fighter in 2D physics: it keeps the body standing, walks it along computed
 * paths, fires or punches at a combat target, reacts to pickup events and breaks apart on death.
 * Each FixedUpdate casts a ray for ground, applies height and upright forces, brakes, checks for
 * ground contact and caps horizontal speed. Each Update switches balance settings between
 * grounded, rising and falling. FindPathToPoint hands its result to OnPathFound, which starts
 * FollowPath; every step that coroutine steers toward the current look point and issues a fire or
 * melee command. The iBalance flags, isJumping and isWalking are shared by all these routines.
 * Awake must run before Start, and OnDestroy undoes the event subscriptions made in Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArtificialIntelligence.Commands;
using ArtificialIntelligence.Events;
using ArtificialIntelligence.Path;
using ArtificialIntelligence.Raycasting;
using ArtificialIntelligence.Sight;
using ArtificialIntelligence.Targeting;
using Person.Helpers;
using Ragdoll.Boosts;
using Ragdoll.HealthSystem;
using Ragdoll.Interfaces;
using Ragdoll.Settings;
using Ragdoll.Targets;
using UnityChan;
using UnityEngine;
using static Ragdoll.Settings.StaticSettings;
using Grid = ArtificialIntelligence.Path.Grid;

namespace ArtificialIntelligence
{
    /// <summary>
    /// Unity adds each listed component when Bot is added, so the GetComponent lookups in
    /// OnValidate and Awake find them.
    /// </summary>
    [RequireComponent(typeof(Target))]
    [RequireComponent(typeof(RaycastObjects))]
    [RequireComponent(typeof(FieldOfView))]
    [RequireComponent(typeof(GunPosition))]
    [RequireComponent(typeof(ChildCollision))]
    [RequireComponent(typeof(TargetingSystem))]
    [RequireComponent(typeof(MainCommander))]
    [RequireComponent(typeof(Ragdoll.Arena.MeleeCon))]
    [RequireComponent(typeof(BoostCounter))]
    class Bot : Health, IAnimation, IBalance, IMove, Itrampoline
    {
        #region Variables

        #region Events

        /// <summary>
        /// Raised through onPathFindFailureEvent by FindPathFailure, either when a path request
        /// fails or when it returns an unsuccessful result.
        /// </summary>
        internal delegate void OnPathFindFailure();

        #endregion

        #region Private

        #region Serialize

        /// <summary>
        /// Controls path gizmo drawing in OnDrawGizmos and MoveToPoint, and error logging in
        /// FindPathFailure.
        /// </summary>
        [SerializeField] BotDebug      botDebug;

        #endregion
        
        [System.Serializable]
        class BotDebug
        {
            [SerializeField]
            internal bool showPathGizmos;
            [SerializeField]
            internal bool showDebugMessages;
        }

        /// <summary>
        /// Filled once in SetBodyColliders with every child Collider2D.
        /// </summary>
        private List<Collider2D> bodyCol = new List<Collider2D>();

        /// <summary>
        /// False while TrampTimer's cooldown runs. Trampolines read it through CanTramp.
        /// </summary>
        private bool             canTramp             = true;
        /// <summary>
        /// Gates CharacterStop. AfterPunch clears it, and CharacterStopTimer sets it again after
        /// charStopTimer seconds.
        /// </summary>
        private bool             enableStop           = true;

        /// <summary>
        /// Cached from chestRb in SetBodyColliders, which runs in Awake. MidAirRotationControl
        /// reads its rotation every Update.
        /// </summary>
        private Transform        chestT;

        /// <summary>
        /// Non-null while JumpTimer runs, so Jump ignores new requests until the previous jump
        /// window ends.
        /// </summary>
        private Coroutine        jumpCo;

        /// <summary>
        /// Per-limb contact reporters. CheckForPlatform scans them to decide touchGround.
        /// </summary>
        private ChildCollision[] childCol;

        /// <summary>
        /// Scratch values for GetHeight: the ground y under the bot, the signed height error, its
        /// magnitude and the force scale.
        /// </summary>
        protected float groundHeight;

        private float diff;

        private float dist;

        private float pullM;

        /// <summary>
        /// Result of the last downward ground ray in GetHeight.
        /// </summary>
        private RaycastHit2D _groundHit;

        /// <summary>
        /// True when facing left. MoveToTheLeft and MoveToTheRight set it, and FlipTransforms and
        /// the legs read it.
        /// </summary>
        internal  bool         flip;

        /// <summary>
        /// Set by CheckForPlatform from the child contacts. CharacterGetUp uses it to restore
        /// height maintenance.
        /// </summary>
        private bool                        touchGround;

        private bool                        isPositiveMovement;

        /// <summary>
        /// Set by jumps, trampolines and the jet pack. Cleared by ground contact in
        /// CheckForPlatform, by TrampTimer and by DjetPackEnd. While set, it blocks path jumps and
        /// enables the tilt check in MidAirRotationControl.
        /// </summary>
        private bool                        isJumping;

        /// <summary>
        /// Every WalkAnimationHandler call sets it, and only the end of FollowPath clears it.
        /// CharacterStop brakes only while it is false.
        /// </summary>
        private bool                        isWalking;

        /// <summary>
        /// Every HingeJoint2D under the bot, collected in Awake. Dissect shuffles them and disables
        /// a leading slice.
        /// </summary>
        private HingeJoint2D[]              joints;

        /// <summary>
        /// Maps each body rigidbody's name to its original gravityScale so DjetPackEnd can restore
        /// it. Dictionary.Add throws if two bodies share a name.
        /// </summary>
        private Dictionary<string, float>   gravityHash = new Dictionary<string, float>();

        #region Components

        #region Serialize

        [SerializeField]
        internal LegsAnimation          legs;

        /// <summary>
        /// Rig references and joint ranges used by the facing and elbow-limit routines.
        /// </summary>
        [SerializeField]
        internal IAnimationProperties   iAnimation;

        /// <summary>
        /// Shared mutable balance state. MidAirBalance, the rotation checks, the boosts and Death
        /// all change it at runtime.
        /// </summary>
        [SerializeField]
        internal IBalanceProperties     iBalance;

        [SerializeField]
        IMoveProperties                 iMove;

        /// <summary>
        /// Source of hasGun and twoHands, and the BotJoystick used to aim or punch.
        /// </summary>
        [SerializeField]
        internal      GunPosition       gunPos;

        [SerializeField]
        internal TargetingSystem targeting;

        [SerializeField]
        internal MainCommander   commander;

        [SerializeField]
        internal FieldOfView     sight;

        [SerializeField]
        internal RaycastObjects  raycastObjects;

        [SerializeField]
        internal BoostCounter    boostCounter;

        #endregion

        #endregion

        #region Serizalize

        /// <summary>
        /// Half-width of the random noise added to each axis of the aim direction in AimFireOffset.
        /// It is overwritten from the asset once MoreThenTenGames is true.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        internal float targetShootingOffset;

        #endregion

        #region Public

        #region Const

        /// <summary>
        /// JumpTimer holds isJumping for this much accumulated time, 0.2 seconds, before allowing
        /// the next jump.
        /// </summary>
        private const float minPathUpdateTime     = .2f;
        private const float pathUpdateMoveThreshold = .5f;

        #endregion

        #region System

        /// <summary>
        /// The latest successful path, rebuilt by OnPathFound. FollowPath reads its turn boundaries
        /// and look points.
        /// </summary>
        private APath path;
        /// <summary>
        /// Found in the scene once, in Start.
        /// </summary>
        internal Grid grid;
        /// <summary>
        /// True while FollowPath is running its loop. IsPathFollow exposes it.
        /// </summary>
        private bool followingPath;

        #endregion

        /// <summary>
        /// Assigned by the Gun event when this bot picks up a gun. AimFireOffset reads its fire
        /// rate, weapon type and canShoot.
        /// </summary>
        internal GunController botGun;
        
        /// <summary>
        /// While set, MovementSide keeps the vertical part of the walk direction instead of
        /// flattening it.
        /// </summary>
        internal bool isGravityBoost;
        
        /// <summary>
        /// While set, MovementSide keeps vertical steering and never jumps.
        /// </summary>
        internal bool isDjetBoost;
        
        #endregion

        #endregion

        #region Temp

        /// <summary>
        /// World scale captured in Awake. Update writes it back when the bot has no parent and its
        /// scale differs.
        /// </summary>
        Vector3 startingScale;

        /// <summary>
        /// Seconds elapsed since AfterPunch disabled braking.
        /// </summary>
        private        float stopTimer;
  
        /// <summary>
        /// True from the start of DoodleJump until 0.15 s after its launch force.
        /// </summary>
        internal bool isTeleporting;

        #region Events
        
        /// <summary>
        /// Handle to the running FollowPath, so a new path stops the old follower before a new one
        /// starts.
        /// </summary>
        Coroutine FollowPathRoutine;
        internal OnPathFindFailure onPathFindFailureEvent;

        #endregion
        
        #region Coroutines

        /// <summary>
        /// Non-null while an aim coroutine runs. The callbacks return early, so at most one fire
        /// and one melee routine run at a time.
        /// </summary>
        Coroutine fireRoutine;
        Coroutine meleeRoutine;

        #endregion

        #endregion

        #endregion

        #region Animation

        /// <summary>
        /// JointAngleLimits2D is a struct, so a new value is assigned to write the limits back to
        /// each joint. Does nothing once dead.
        /// </summary>
        public void ChangeJointLimit(HingeJoint2D[] hingeJoints, float min, float max)
        {
            if (!alive) return;

            foreach (var joint in hingeJoints)
            {
                joint.limits = new JointAngleLimits2D
                { 
                    min = min, 
                    max = max
                };
            }
        }

        public void FlipLegs()
        {
            if (!alive) return;

            legs.FlipLegs(flip);
        }

        /// <summary>
        /// Puts the rig into its facing-right state. Elbow limits are set only when unarmed,
        /// because LimitsSwitcher manages elbows for an armed bot.
        /// </summary>
        public void InitializeAnimation()
        {
            if (!alive) return;

            flip = false;

            if (!gunPos.hasGun)
            {
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowNormalMin, iAnimation.elbownNormalMax);
            }

            ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeNormalMin, iAnimation.kneeNormalMax);

            foreach (var sprite in iAnimation.spritesToFlip)
            {
                sprite.flipX = flip;
            }
            if (flip)
            {
                FlipTransforms();
            }

            FlipLegs();
        }

        /// <summary>
        /// Writes an absolute x scale of -1 or 1, so repeated calls keep the same facing. Spring
        /// stiffness is negated on every call whatever the facing, so it must be called exactly
        /// once per direction change; WalkAnimationHandler keeps this by flipping only when
        /// spritesToFlip[0] disagrees with the new direction.
        /// </summary>
        private void FlipTransforms()
        {
            foreach (var tr in iAnimation.transformToFlip)
            {
                var scale = tr.localScale;

                if (flip)
                {
                    scale.x = -1;
                }
                else
                {
                    scale.x = 1;
                }

                tr.localScale = scale;
            }

            if (iAnimation.springManager != null)
            {
                foreach (var spring in iAnimation.springManager)
                {
                    spring.stiffnessForce *= -1;
                    spring.UpdateStiffnessForce();
                }
            }
        }

        /// <summary>
        /// The first elbow joint stands for all of them, so elbowJoints must not be empty. A
        /// two-handed gun frees the elbows, and losing the gun locks them again. A one-handed gun
        /// leaves them as they are.
        /// </summary>
        public void LimitsSwitcher()
        {
            if (!alive) return;

            if (gunPos.hasGun && iAnimation.elbowJoints[0].useLimits && gunPos.twoHands) // Gun in both hands
            {
                foreach (var joint in iAnimation.elbowJoints)
                {
                    joint.useLimits = false;
                }
            }
            else if (!gunPos.hasGun && !iAnimation.elbowJoints[0].useLimits)           // Hands without weapon
            {
                foreach (var joint in iAnimation.elbowJoints)
                {
                    joint.useLimits = true;
                }
            }
        }

        public void MoveLegs()
        {
            if (!alive) return;

            legs.MoveLegs();
        }

        /// <summary>
        /// Mirror of MoveToTheRight using the flip limit ranges. For example, knees move from
        /// 0..100 to -100..0 with the default values.
        /// </summary>
        public void MoveToTheLeft()
        {
            if (!alive) return;

            flip = true;

            if (!gunPos.hasGun)
            {
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowFlipMin, iAnimation.elbowFlipMax);
            }

            ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeFlipMin, iAnimation.kneeFlipMax);

            foreach (var sprite in iAnimation.spritesToFlip)
            {
                sprite.flipX = flip;
            }

            FlipTransforms();

            FlipLegs();
        }

        public void MoveToTheRight()
        {
            if (!alive) return;

            flip = false;

            if (!gunPos.hasGun)
            {
                ChangeJointLimit(iAnimation.elbowJoints, iAnimation.elbowNormalMin, iAnimation.elbownNormalMax);
            }

            ChangeJointLimit(iAnimation.kneeJoints, iAnimation.kneeNormalMin, iAnimation.kneeNormalMax);

            foreach (var sprite in iAnimation.spritesToFlip)
            {
                sprite.flipX = flip;
            }

            FlipTransforms();

            FlipLegs();
        }

        /// <summary>
        /// Both branches set isWalking, so any call marks the bot as walking. An x of exactly zero
        /// counts as leftward: for a direction of (0, 1), isPositiveMovement becomes false and the
        /// bot turns left if it was facing right.
        /// </summary>
        private void WalkAnimationHandler(Vector2 dir)
        {
            if (!alive) return;

            #region Walking

            if (dir.x > 0) // Walking to the right/left
            {
                isPositiveMovement = true;
                isWalking          = true;
            }
            else if (dir.x <= 0)
            {
                isPositiveMovement = false;
                isWalking          = true;
            }

            #endregion

            #region Legs

            // Legs step only when the ground ray hit in the last FixedUpdate.
            if (isWalking && iBalance.isGroundHit)
            {
                MoveLegs();
            }

            #endregion

            #region Flip

            // Turns only when the first sprite's flipX disagrees with the movement side. This
            // keeps FlipTransforms' spring toggling paired with real turns.
            if (isPositiveMovement && iAnimation.spritesToFlip[0].flipX == true)
            {
                MoveToTheRight();
            }

            else if (!isPositiveMovement && iAnimation.spritesToFlip[0].flipX == false)
            {
                MoveToTheLeft();
            }

            #endregion

            #region Limits

            LimitsSwitcher();

            #endregion

        }


        #endregion

        #region Balance

        #region public

        /// <summary>
        /// Using raycast checking ground (like a feet)
        /// Height width depends on "desiredHeight" variable, which adjust desire target distance to the ground
        /// </summary>
        public void GetHeight()
        {
            if (!alive) return;

            #region FeetCheck

            // With the check off, isGroundHit reads false. Leg stepping and braking then stop, and
            // MidAirBalance treats the bot as airborne.
            if (!iBalance.checkGround)
            {
                iBalance.isGroundHit = false;
                return;          // Ground check is off
            }

            // The ray runs from the root straight down for desiredHeight units and hits only the
            // walkable layer, so ground beyond that range counts as no ground.
            _groundHit = Physics2D.Raycast(transform.position,
                                           Vector2.down,
                                           iBalance.desiredHeight,
                                           GlobalController.instance.gameSettings.layerMask.walkableLayer);

            iBalance.isGroundHit = _groundHit ? true : false;

            #endregion

            #region UpDown

            if (iBalance.maintainHeight && _groundHit)
            {
                groundHeight = _groundHit.point.y;

                // The target is ground plus desiredHeight; it is compared with the position
                // predicted leadTime ahead. Example: ground y 0, desired 4, y 3.5, velocity y -1,
                // lead 0.12 gives a predicted 3.38 and a diff of 0.62, so the push is upward.
                diff = (groundHeight + iBalance.desiredHeight) - (transform.position.y + (iBalance.chestRb.velocity.y * iBalance.leadTime)); // Adjustment
                dist = Mathf.Abs(diff);

                // Force ramps linearly to full at 0.3 units of error. A diff of 0.15 gives half
                // force, and 0.62 clamps to 1.
                pullM = Mathf.Clamp01(dist / 0.3f);

                // The impulse is scaled by deltaTime, so its effect per second does not depend on
                // step size. Its direction follows the sign of diff.
                iBalance.chestRb.AddForce(new Vector3(0f, Mathf.Sign(diff) * iBalance.pullUpForce * pullM * Time.deltaTime, 0f), ForceMode2D.Impulse);
            }

            #endregion

        }

        /// <summary>
        /// Applies opposite forces above and below the body to keep the bot upright.
        /// dampenAngularForce variable kinda cut the spaz out of the character during the flight. 
        /// </summary>
        public void KeepUpRight()
        {
            if (!alive) return;

            if (iBalance.keepUpRight)
            {
                // Equal and opposite vertical forces at points above and below the body make a
                // torque that rights a tilted body. The net vertical push is only
                // additionalUpwardForce.
                iBalance.chestRb.AddForceAtPosition(new Vector3(0f, iBalance.uprightForce + iBalance.additionalUpwardForce, 0f),
                                                    transform.TransformPoint(new Vector3(0f, iBalance.uprightOffset, 0f)),
                                                    ForceMode2D.Force);

                iBalance.chestRb.AddForceAtPosition(new Vector3(0f, -iBalance.uprightForce, 0f),
                                                    transform.TransformPoint(new Vector3(0f, -iBalance.uprightOffset, 0f)),
                                                    ForceMode2D.Force);
            }

            if (iBalance.dampenAngularForce > 0)
            {
                // Scales spin down each step. For example, a damping of 10 with a 0.02 step
                // multiplies angular velocity by 0.8.
                iBalance.chestRb.angularVelocity *= 1f - Time.deltaTime * iBalance.dampenAngularForce;
            }
        }

        /// <summary>
        /// Change height force and setuping bot's legs joints for more comfortable (!) balance.
        /// </summary>
        public void MidAirBalance()
        {
            // Ties the upright torque to height maintenance, so when MidAirRotationControl drops
            // maintainHeight, righting also stops until CharacterGetUp restores it. This runs
            // before the alive check.
            iBalance.keepUpRight = iBalance.maintainHeight;

            if (!alive) return;

            // Falling or grounded uses the down force and stiffer leg springs, and rising in the
            // air uses the mid-air values. With the defaults, the force is 20 while rising and 40
            // while falling.
            if (iBalance.chestRb.velocity.y <= 0f || iBalance.isGroundHit)
            {
                iBalance.uprightForce = iBalance.downUpRightForce;

                foreach (var joint in iMove.legsSJ)
                {
                    joint.frequency = iBalance.downSpringFreq;
                }
            }
            else
            {
                iBalance.uprightForce = iBalance.midAirUpRightForce;

                foreach (var joint in iMove.legsSJ)
                {
                    joint.frequency = iBalance.midAirSpringFreq;
                }
            }

            // Ground contact overrides both cases. With the defaults the force becomes 500.
            if (iBalance.isGroundHit)
            {
                iBalance.uprightForce = iBalance.standUpRightForce; // strong force to transition from down force to stand up force
            }
        }

        /// <summary>
        /// Stop controll rotation of character if bot reaches the distance where bot stabilize self horizontaly.
        /// </summary>
        public void MidAirRotationControl()
        {
            if (!alive) return;

            if (iBalance.maintainHeight && isJumping)
            {
                // rotation.z is a quaternion component, not an angle. Its magnitude is the sine of
                // half the tilt, so a value past 0.5 means a tilt of more than 60 degrees.
                if (chestT.rotation.z < -0.5 || chestT.rotation.z > 0.5)
                {
                    iBalance.maintainHeight = false;
                }
            }
        }

        /// <summary>
        /// Checks rotation of character, if character rotated enough, call it back to be stable character (hot swap design).
        /// </summary>
        public void CharacterGetUp()
        {
            if (!alive) return;

            // Restores height maintenance, and with it upright torque, once any limb touches
            // walkable ground.
            if (!iBalance.maintainHeight && touchGround)
            {
                iBalance.maintainHeight = true;
            }
        }

        /// <summary>
        /// Slows the character down while it is standing on the ground and not walking
        /// </summary>
        public void CharacterStop()
        {
            if (!alive) return;

            // Each physics step removes stopVel from horizontal speed toward zero. Example: with a
            // velocity x of 1.0 and stopVel 0.3, speed goes to 0.7, then 0.4, then 0.1.
            if (enableStop && iBalance.isGroundHit && !isWalking && iBalance.chestRb.velocity.x != 0)
            {
                if (iBalance.chestRb.velocity.x > 0)
                {
                    iBalance.chestRb.velocity -= new Vector2(iMove.stopVel, 0);
                }
                else
                {
                    iBalance.chestRb.velocity += new Vector2(iMove.stopVel, 0);
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Stop bot walking during time period
        /// </summary>
        void CharacterStopTimer()
        {
            // Counts only while braking is disabled, then re-enables braking and resets the count
            // once charStopTimer seconds pass.
            if (!enableStop)
            {
                stopTimer += Time.deltaTime;

                #region Walking

                if (stopTimer > GlobalController.instance.gameSettings.charStopTimer)
                {
                    enableStop = true;
                    stopTimer  = 0;
                }

                #endregion
            }
        }

        /// <summary>
        /// Disables braking and restarts the count, so velocity from a hit is not braked until the
        /// timer expires.
        /// </summary>
        internal void AfterPunch()
        {
            stopTimer = 0;
            enableStop = false;
        }
        #endregion

        #endregion

        #region Movement

        public void SideMovement()
        {

        }

        #region Trampoline

        public bool CanTramp()
        {
            return canTramp;
        }

        /// <summary>
        /// Marks the bot as jumping, which blocks path jumps, and starts the cooldown that later
        /// clears both flags.
        /// </summary>
        public void SetTrampoline()
        {
            isJumping = true;
            StartCoroutine(TrampTimer());
        }

        #endregion

        #region IMove

        public Rigidbody2D ChestRB()
        {
            return iBalance.chestRb;
        }

        #endregion

        #region Timer

        /// <summary>
        /// Holds canTramp false every frame until trampolineCooldown seconds have passed, then
        /// clears isJumping as well.
        /// </summary>
        private IEnumerator TrampTimer()
        {
            float time = 0;

            while (time < GlobalController.instance.gameSettings.trampolineCooldown) // coldown until bot could trampolin again
            {
                canTramp = false;

                time += Time.deltaTime;
                yield return null;
            }

            canTramp  = true;
            isJumping = false;
        }

        #endregion

        #region DoodleJump

        /// <summary>
        /// Pulls the chest sideways into the teleport collider's body with physics frozen, moves
        /// the root to the destination x while keeping the chest's y, then restores physics and
        /// pushes the chest along vectorDirection. The sign of vectorDirection.x picks the pull
        /// direction.
        /// </summary>
        internal IEnumerator DoodleJump(BoxCollider2D teleportCollider,
                                        Transform destinationPoint,
                                        float forceAmount,
                                        Vector2 vectorDirection,
                                        float suckSteps)
        {
            if (!alive) yield break;

            #region Teleporting

            isTeleporting = true;

            #region SuckIn

            // Kinematic bodies ignore forces and collisions, so the MovePosition steps below are
            // not resisted.
            foreach (var rb in bodyRB)
            {
                rb.isKinematic = true;
            }

            if (vectorDirection.x > 0)
            {
                var differences = teleportCollider.attachedRigidbody.position.x - iBalance.chestRb.position.x;

                // Example: a gap of 3 and suckSteps 6 give steps of 0.5 over six frames. A zero or
                // negative gap skips the loop.
                var step = differences / suckSteps;
                for (float i = 0; i < differences; i += step)
                {
                    iBalance.chestRb.MovePosition(new Vector3(iBalance.chestRb.position.x + step, iBalance.chestRb.position.y));
                    // Yielding a plain value resumes the coroutine on the next frame.
                    yield return Time.fixedDeltaTime;
                }
            }
            else
            {
                var differences = iBalance.chestRb.position.x - teleportCollider.attachedRigidbody.position.x;
                var step = differences / suckSteps;
                for (float i = 0; i < differences; i += step)
                {
                    iBalance.chestRb.MovePosition(new Vector3(iBalance.chestRb.position.x - step, iBalance.chestRb.position.y));
                    yield return Time.fixedDeltaTime;
                }
            }

            #endregion


            foreach (var rb in bodyRB)
            {
                rb.isKinematic = false;
            }

            yield return Time.fixedDeltaTime;

            // Bodies sleep while the root moves and are woken a frame later.
            foreach (var rb in bodyRB)
            {
                rb.Sleep();
            }

            transform.position = new Vector2(destinationPoint.position.x, iBalance.chestRb.position.y);

            yield return Time.fixedDeltaTime;

            foreach (var rb in bodyRB)
            {
                rb.WakeUp();
            }

            // Gun
            if (gunPos.hasGun)
            {
                // The held gun is moved onto the bot so it arrives with the body.
                gunPos.gunRB.Sleep();
                gunPos.gunRB.transform.position = transform.position;
                gunPos.gunRB.WakeUp();
            }

            ChestRB().AddForce(vectorDirection * forceAmount);

            yield return new WaitForSeconds(0.15f);

            isTeleporting = false;

            #endregion

        }

        #endregion

        #endregion
        
        #region Start / awake / update section
        
        #region Sircles

        /// <summary>
        /// Setup all colliders for trampoline, platform jumps... etc 
        /// </summary>
        void SetBodyColliders()
        {
            // Must run before the first Update, because MidAirRotationControl reads chestT.
            chestT = iBalance.chestRb.transform;

            bodyCol.AddRange(GetComponentsInChildren<Collider2D>());

            childCol =  GetComponentsInChildren<ChildCollision>();
        }

        void CheckForPlatform()
        {
            // Any touching limb marks the bot grounded and ends the jump, and the loop stops at
            // the first such limb. With no ChildCollision components, touchGround keeps its old
            // value.
            for (int i = 0; i < childCol.Length; i++)
            {
                if (childCol[i].touchWalkable)
                {
                    touchGround = true;
                    isJumping   = false;
                    return;
                }
                else
                {
                    touchGround = false;
                }
            }
        }

        void ClampHorizontalVelocity()
        {
            // Example: with maxVelX 10, a velocity x of 14 becomes 10 and -14 becomes -10.
            // Vertical speed is untouched.
            float clampedX = Mathf.Clamp(iBalance.chestRb.velocity.x, -iMove.maxVelX, iMove.maxVelX);

            iBalance.chestRb.velocity = new Vector2(clampedX, iBalance.chestRb.velocity.y);
        }

        #endregion
        
        #region Onvalidate
        
        /// <summary>
        /// Setup components 
        /// </summary>
        public override void OnValidate()
        {
            // Runs in the editor and re-caches the required components. boostCounter is looked up
            // only when it is unset.
            base.OnValidate();

            gunPos = GetComponent<GunPosition>();
            
            targeting = GetComponent<TargetingSystem>();
            
            commander = GetComponent<MainCommander>();
            
            sight = GetComponent<FieldOfView>();
            
            raycastObjects = GetComponent<RaycastObjects>();
            
            if (boostCounter == null)
                boostCounter = gameObject.GetComponent<BoostCounter>();
            
        }  
        
        #endregion
        
        #region OnDrawGizmos

        private void OnDrawGizmos()
        {
            if (botDebug.showPathGizmos && path != null)
            {
                path.DrawWithGizmos();
            }
        }
        
        #endregion

        #region Awake

        /// <summary>
        /// First function called when script is instantiated 
        /// </summary>
        private void Awake() 
        {
            // Legs are initialized before InitializeAnimation because InitializeAnimation ends
            // with FlipLegs.
            legs.InitializeLegs();
            InitializeAnimation();

            SetBodyColliders();

            startingScale = transform.lossyScale;

            joints = GetComponentsInChildren<HingeJoint2D>();
            
            if (boostCounter == null)
                boostCounter = GetComponent<BoostCounter>();

        }

        #endregion

        #region Start
        
        private void Start()
        {
            // Gravity scales are recorded here, before any jet pack can zero them.
            HashGravityes();

            startHealth = health;

            // The base class field now refers to this bot.
            bot = this;

            // Expects an active Mark component somewhere in the children. The lookup returns null
            // otherwise, and the call throws.
            GetComponentInChildren<Mark>().gameObject.SetActive(false);

            grid = FindObjectOfType<Grid>();

            // Paired with Unsubscription in OnDestroy, so a destroyed bot stops receiving pickup
            // events.
            Subscription();
        }

        #endregion
        
        #region OnDestroy
        
        private void OnDestroy()
        {
            Unsubscription();
        }
        
        #endregion
        
        #region Update

        private void Update() 
        {
            // Only an unparented bot is reset. Without a parent, localScale equals world scale, so
            // writing startingScale restores it.
            if (!transform.parent && transform.lossyScale != startingScale)
            {
                transform.localScale = startingScale;
            }

            MidAirBalance();

            MidAirRotationControl();
        }
        #endregion

        #region FixedUpdate

        /// <summary>
        /// GetHeight runs first so braking uses this step's ground result. The stop timer runs
        /// before braking so re-enabled braking acts in the same step. CharacterGetUp sees the
        /// previous step's touchGround because CheckForPlatform runs after it. The clamp runs last.
        /// </summary>
        private void FixedUpdate()
        {
            GetHeight();

            KeepUpRight();

            CharacterStopTimer();
            CharacterStop();

            CharacterGetUp();

            CheckForPlatform();

            ClampHorizontalVelocity();
        }

        #endregion
        
        #endregion

        #region Events
        
        private void Subscription()
        {
            EventManager.onTargetGetGunEvent += Gun;
            EventManager.onRaisedBoostEvent += Boost;
            EventManager.onRaisedShieldEvent += Shield;
            EventManager.onRaisedFirstAidEvent += FirstAidKit;
        }

        private void Unsubscription()
        {
            EventManager.onTargetGetGunEvent -= Gun;
            EventManager.onRaisedBoostEvent -= Boost;
            EventManager.onRaisedShieldEvent -= Shield;  
            EventManager.onRaisedFirstAidEvent -= FirstAidKit;
        }

        #region Gun

        /// <summary>
        /// When this bot picks up a gun, the commander forgets that gun as a search target and
        /// botGun stores it. When a player picks up the gun this bot was searching for, the weapon
        /// search is stopped.
        /// </summary>
        void Gun(GunController gun, Target target)
        {
            if (target == null) return;
            if (gun == null) return;

            // If target is bot and this bot then stop raycast
            if (target.type == TargetType.Bot)
            {
                if (target.bot != null && target.bot == this)
                {
                    if (commander.hashedGun == gun)
                    {
                        commander.hashedGun = null;
                    }

                    botGun = gun;
                }
            }

            // If target is player
            if (target.type == TargetType.Player)
            {
                if (target.player != null &&commander.commandType == Command.WeaponSearch && commander.hashedGun != null && commander.hashedGun == gun)
                {
                    // Custom setups skip the game-started check. Otherwise nothing happens before
                    // the game starts.
                    if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                        if (!IsGameStarted) return;
                    
                    commander.WeaponGopStop(target);
                }
            }
        }

        #endregion

        #region Boost

        /// <summary>
        /// Same pattern as Gun for boosts: this bot clearing its own search target, or a player
        /// taking the boost being searched for, which stops the boost search.
        /// </summary>
        void Boost(Boost boost, Target target)
        {
            if (boost == null) return;
            if (target == null) return;

            // If target is bot and this bot then stop raycast
            if (target.type == TargetType.Bot)
            {
                if (target.bot != null && target.bot == this)
                {
                    if (commander.hashedBoost == boost)
                    {
                        commander.hashedBoost = null;
                    }
                }
            }

            // If target is player
            if (target.type == TargetType.Player)
            {
                if (target.player != null && commander.commandType == Command.BoostSearch && commander.hashedBoost != null && commander.hashedBoost == boost)
                {
                    if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                        if (!IsGameStarted) return;

                    commander.BoostGopStop();
                }
            }
        }

        #endregion

        #region Shield

        /// <summary>
        /// Same pattern for shields, ending ShieldSearch when a player takes the shield this bot
        /// was after.
        /// </summary>
        void Shield(Shield shield, Target target)
        {
            if (shield == null) return;
            if (target == null) return;

            // If target is bot and this bot then stop raycast
            if (target.type == TargetType.Bot)
            {
                if (target.bot != null && target.bot == this)
                {
                    if (commander.hashedShield == shield)
                    {
                        commander.hashedShield = null;
                    }
                }
            }

            // If target is player
            if (target.type == TargetType.Player)
            {
                if (target.player != null && commander.commandType == Command.ShieldSearch && commander.hashedShield != null && commander.hashedShield == shield)
                {
                    if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                        if (!IsGameStarted) return;

                    commander.ShieldGopStop();
                }
            }
        }        
        
        /// <summary>
        /// Same pattern for first aid kits, ending FirstAidKitSearch when a player takes the kit
        /// being sought.
        /// </summary>
        void FirstAidKit(FirstAid firstAid, Target target)
        {
            if (firstAid == null) return;
            if (target == null)        return;

            // If target is bot and this bot then stop raycast
            if (target.type == TargetType.Bot)
            {
                if (target.bot != null && target.bot == this)
                {
                    if (commander.hashedFirstAidKit == firstAid)
                    {
                        commander.hashedFirstAidKit = null;
                    }
                }
            }

            // If target is player
            if (target.type == TargetType.Player)
            {
                if (target.player != null &&commander.commandType == Command.FirstAidKitSearch && commander.hashedFirstAidKit != null && commander.hashedFirstAidKit == firstAid)
                {
                    if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                        if (!IsGameStarted) return;

                    commander.FirstAidKitGopStop();
                }
            }
        }
        #endregion

        #endregion

        #region Death

        /// <summary>
        /// The damage sound is skipped while the thorns sound plays. At zero or less health, the
        /// first contact of the collision gives the death impulse point and normal, and a null
        /// collision passes zeros.
        /// </summary>
        public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            base.TakeDamage(damageTaken, col, deathForce);

            if (!AudioManager.instance.isThornsPlaying)
            {
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.damageAudio);
            }

            if (GetHealth() <= 0)
            {
                if (col != null)
                {
                    // GetContact(0) needs the collision to hold at least one contact.
                    Death(col.GetContact(0).point, col.GetContact(0).normal, deathForce);
                }
                else
                {
                    Death(Vector2.zero, Vector2.zero, deathForce);
                }

            }
        }
        
        private void Death(Vector2 point, Vector2 normal, float deathForce)
        {
            // The alive flag makes the body run only once, and it also turns every alive-guarded
            // routine into a no-op.
            if (alive)
            {
                alive = false;

                // Stops path following, jump, aim, trampoline and teleport coroutines in one call.
                StopAllCoroutines();
                DisableShields();

                if (deathEffect != null)
                {
                    GGManager.Log("Bot Death");

                    if (!GGManager.isTest)
                    {
                        deathEffect.GetComponent<ParticleSystem>().Play();
                    }
                }

                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.deathAudio);


                // Turning off ground, height and upright control lets the ragdoll fall freely.
                iBalance.checkGround    = false;
                iBalance.maintainHeight = false;
                iBalance.keepUpRight    = false;

                if (gunPos.hasGun)
                {
                    gunPos.DropGun();
                }

                gunPos.enabled = false;

                // With a contact, the impulse is pushed away from the surface at the contact
                // point. Otherwise the push follows the current velocity, and a zero velocity
                // normalizes to zero, so no force is added.
                if (point != Vector2.zero && normal != Vector2.zero) // Zero means damage from suicide
                {
                    iBalance.chestRb.AddForceAtPosition(-normal * deathForce, point, ForceMode2D.Impulse);
                }
                else
                {
                    iBalance.chestRb.AddForce(iBalance.chestRb.velocity.normalized * deathForce, ForceMode2D.Impulse);
                }

                // Dissect is invoked by name after 0.1 seconds, which lets the death impulse act
                // first.
                Invoke("Dissect", 0.1f);

                GlobalController.instance.screenshot.TakeScreenshot();
            }
        }

        #endregion

        #region Dissect

        /// <summary>
        /// Break body joints (dissecting body)
        /// </summary>
        private void Dissect() 
        {
            // Fisher-Yates shuffle. Random.Range with int bounds excludes the maximum, so index i
            // swaps with a random index in [i, Length), and the first n joints become a random
            // subset.
            for (int i = 0; i < joints.Length; i++)
            {
                var temp = joints[i];

                int randomIndex = Random.Range(i, joints.Length);

                joints[i]           = joints[randomIndex];
                joints[randomIndex] = temp;

            }

            // Last damage in (0,10] breaks 2 joints and (10,20] breaks 4. Anything else, including
            // 0 or more than 20, breaks every joint. Example: a damage of 15 breaks 4 random
            // joints. The joint array must hold at least the chosen count.
            if (GetLastDamage() > 0 && GetLastDamage() <= 10)
            {
                BreakJoints(2);
            }
            else if (GetLastDamage() > 10 && GetLastDamage() <= 20)
            {
                BreakJoints(4);
            }
            else
            {
                BreakJoints(joints.Length);
            }
        }

        private void BreakJoints(int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                joints[i].enabled = false;
            }

            // Leg springs are always disabled, however many hinges break.
            foreach (var spring in iMove.legsSJ)
            {
                spring.enabled = false;
            }
        }

        #endregion

        #region AI Decision Making

        #region AI Path

        /// <summary>
        /// On success, the previous follower coroutine is stopped before a new one starts on the
        /// new path, so only one FollowPath runs. On failure, the failure event is raised.
        /// </summary>
        private void OnPathFound(Vector3[] wayPoints, bool pathSuccessfull)
        {
            if (pathSuccessfull)
            {
                path = new APath(wayPoints, transform.position, 2f, 25f);
                
                if (FollowPathRoutine != null)
                {
                    StopCoroutine(FollowPathRoutine);
                }

                FollowPathRoutine = StartCoroutine(FollowPath());
            }
            else
            {
                FindPathFailure();
            }
        }

        internal void FindPathToPoint(Vector3 targetPosition)
        {
            if (!alive) return;

            // PathFindCommand receives this bot and both callbacks. Results come back through
            // OnPathFound, or FindPathFailure on failure.
            var onFail = new System.Action(FindPathFailure);

            new PathFindCommand(this, targetPosition, OnPathFound, onFail);
        }

        void FindPathFailure()
        {
            if (botDebug.showDebugMessages)
                MonoDebug.LogError("Path not found!", true);

            onPathFindFailureEvent?.Invoke();
        }

        #region Follow path

        /// <summary>
        /// Runs once per physics step. Crossing the current turn boundary advances the index by at
        /// most one per step, and crossing the boundary at finishLineIndex ends following and
        /// clears isWalking. Each step then steers toward the current look point and issues a fire
        /// or melee command depending on whether a gun is held.
        /// </summary>
        IEnumerator FollowPath()
        {
            followingPath = true;
            int pathIndex = 0;

            while (followingPath && alive)
            {
                Vector2 pos = new Vector2(transform.position.x, transform.position.y);

                if (path.turnBoundaries[pathIndex].HasCrossedLine(pos))
                {
                    if (pathIndex == path.finishLineIndex || !alive)
                    {
                        followingPath = false;

                        isWalking = false;
                        yield break;
                    }
                    else
                    {
                        pathIndex++;
                    }

                }

                MoveToPoint(path.lookPoints, pathIndex);

                #region Path follow commands

                if (IsBotHasGun())
                {
                    CommandFire(gunPos);
                }
                else
                {
                    CommandMelee(gunPos);
                }

                #endregion

                yield return new WaitForFixedUpdate();
            }
        }

        void MoveToPoint(Vector3[] path, int pathIndex)
        {
            if (!alive) return;

            if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                if (!IsGameStarted) return;

            // The direction is the unit vector from the root to the current look point. Only its
            // direction is passed on, so distance does not change force.
            Vector3 movement = path[pathIndex] - transform.position;
            float movementMagnitude = movement.magnitude;
            Vector3 movementDirection = movement / movementMagnitude;

            MovementSide(movementDirection, path[pathIndex]);

            if (botDebug.showPathGizmos)
            {
                Debug.DrawLine(transform.position, path[pathIndex], Color.blue);
            }
        }


        void MovementSide(Vector2 direction, Vector2 point)
        {
            Vector2 walkDirection = direction;

            // Without a boost, the vertical part is dropped. Example: a direction of (0.6, 0.8)
            // walks with (0.6, 0), a force of 36 at the default horSpeed of 60.
            if (!isDjetBoost && !isGravityBoost)
            {
                walkDirection = new Vector2(direction.x, 0);
            }

            #region Left Right Movement

            iBalance.chestRb.AddForce(walkDirection * iMove.horSpeed);

            #endregion

            WalkAnimationHandler(walkDirection);

            #region Jump

            bool status = false;

            raycastObjects.Check(out status, walkDirection.x);

            // Reads as (steep enough and not jumping) or (obstacle reported and not jumping).
            // Example: a y of 0.8 passes the default 0.5 check. A jet boost suppresses the jump.
            if (direction.y >= iMove.y_directionCheck && !isJumping || status && !isJumping)
            {
                if (!isDjetBoost)
                    Jump(direction);
            }

            #endregion
        }


        /// <summary>
        /// Requests during an active jump window are ignored, so the sound plays once per jump.
        /// </summary>
        public void Jump(Vector2 direction)
        {
            if (jumpCo != null) return;

            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.jumpAudio);
            jumpCo = StartCoroutine(JumpTimer(direction));
        }

        public IEnumerator JumpTimer(Vector2 direction)
        {
            // Velocity is replaced, not added. Example: a direction x of 0.6 with the defaults
            // gives (36, 80).
            Vector2 jumpVector = new Vector2(direction.x * iMove.horSpeed, iMove.jumpForce);

            iBalance.chestRb.velocity = jumpVector;

            float timer = 0;

            // isJumping stays set after the loop; only ground contact, a trampoline timer or
            // DjetPackEnd clears it. Clearing jumpCo re-allows Jump once 0.2 s has accumulated.
            while (timer < minPathUpdateTime)
            {
                isJumping =  true;
                timer     += Time.deltaTime;

                yield return new WaitForFixedUpdate();
            }

            jumpCo = null;

        }

        #endregion

        #endregion

        #region InternalBools

        internal float HealthAmount()
        {
            return GetHealth();
        }

        internal bool IsBotJumping()
        {
            return isJumping;
        }

        internal bool IsPathFollow()
        {
            return followingPath;
        }

        internal bool IsBotHasGun()
        {
            return gunPos.hasGun;
        }

        #endregion

        #region Boosts

        void HashGravityes()
        {
            foreach (var rb in bodyRB)
            {
                gravityHash.Add(rb.name, rb.gravityScale);
            }
        }

        /// <summary>
        /// Turning off the ground check stops height control, and the boost flag lets MovementSide
        /// steer vertically.
        /// </summary>
        internal void GravityPack()
        {
            isGravityBoost = true;
            iBalance.checkGround = false;
        }
        
        internal void GravityPackEnd()
        {
            isGravityBoost = false;
            iBalance.checkGround = true;
        }

        /// <summary>
        /// Zero gravity on every body plus strong angular damping lets the pack carry the bot.
        /// isJumping and isDjetBoost keep MovementSide from jumping.
        /// </summary>
        internal void DjetPack()
        {
            if (!alive) return;

            iBalance.checkGround = false;
            isDjetBoost = true;
            isJumping = true;

            iBalance.dampenAngularForce = 250;

            foreach (var rb in bodyRB)
            {
                rb.gravityScale = 0;
            }
        }

        internal void DjetPackEnd()
        {
            isJumping = false;
            isDjetBoost = false;
            iBalance.checkGround = true;
            iBalance.dampenAngularForce = 0;

            foreach (var rb in bodyRB)
            {
                // Gravity is looked up by body name. A name missing from the map yields the
                // default pair, so that body's gravity becomes 0.
                rb.gravityScale = gravityHash.FirstOrDefault(a => a.Key == rb.name).Value;
            }
        }

        #endregion

        #region Commands

        #region GunCommand

        private void CommandFire(GunPosition gunPosition)
        {
            if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                if (!IsGameStarted) return;

            if (!alive) return;

            // The callback ignores its arguments and reads commander.targetForCombat and gunPos
            // when it runs. FollowPath issues this command every physics step.
            var action = new System.Action<Target, GunPosition>((t, gp) => { FireCallback(commander.targetForCombat, gunPos); });
            var falseAction = new System.Action(() => { FalseFireCallback(); });

            new FireCommand(this, commander.targetForCombat, action, falseAction);
        }

        void FireCallback(Target t, GunPosition gp)
        {
            // A running aim routine absorbs repeated callbacks.
            if (fireRoutine != null) return;
            fireRoutine = StartCoroutine(AimFireOffset(t, gp));
        }

        IEnumerator AimFireOffset(Target target, GunPosition gunPosition)
        {
            #region Rate Of Fire

            // A zero asset aim rate falls back to the gun's own fire rate as the delay before
            // aiming.
            if (commander.assetManager.asset.aimRateInSeconds == 0)
            {
                yield return new WaitForSeconds(botGun.asset.fireRate);
            }
            else
            {
                yield return new WaitForSeconds(commander.assetManager.asset.aimRateInSeconds);
            }

            #endregion

            if (alive)
            {
                #region Offset

                if (commander.MoreThenTenGames())
                {
                    targetShootingOffset = commander.assetManager.asset.targetShootingOffset;
                }

                // Example: an offset of 0.2 adds up to ±0.2 on each axis of the normalized
                // direction to the target.
                gunPosition.BotJoystick(sight.NormalizedDirection(target.transform) +
                                        new Vector2(UnityEngine.Random.Range(-targetShootingOffset, targetShootingOffset),
                                                    UnityEngine.Random.Range(-targetShootingOffset, targetShootingOffset)));

                #endregion

                #region Wait - unWait

                yield return new WaitForFixedUpdate();
                
                // WeaponType.机枪 keeps the stick held after aiming. WeaponType.激光枪 releases it once
                // botGun.canShoot becomes true. Every other type releases it at once.
                if (botGun.asset.weaponType == WeaponType.机枪)
                {
                    yield return null;
                }
                else if (botGun.asset.weaponType == WeaponType.激光枪)
                {
                    yield return new WaitWhile(() => { return !botGun.canShoot; });
                    gunPosition.BotJoystick(Vector2.zero);
                }
                else
                {
                    gunPosition.BotJoystick(Vector2.zero);
                    yield return null;
                }

                #endregion

                fireRoutine = null;
            }
            else
            {
                fireRoutine = null;
            }
        }

        /// <summary>
        /// Releases the aim stick when the fire command reports no valid shot.
        /// </summary>
        void FalseFireCallback()
        {
            gunPos.BotJoystick(Vector2.zero);
        }

        #endregion

        #region MeleeCommand

        private void CommandMelee(GunPosition gunPosition)
        {
            if (!commander.useCustomSetup && !commander.useCustomSecondSetup)
                if (!IsGameStarted) return;

            if (!alive) return;

            // Melee is attempted only when the asset allows it. Otherwise an unarmed bot only
            // walks.
            if (commander.assetManager.asset.canAttackMelee)
            {
                var action = new System.Action<Target, GunPosition>((t, gp) => { MeleeCallback(commander.targetForCombat, gunPos); });
                var falseAction = new System.Action(() => { FalseMeleeCallback(); });

                new MeleeCommand(this, commander.targetForCombat, action, falseAction);
            }
        }

        void MeleeCallback(Target t, GunPosition gp)
        {
            if (meleeRoutine != null || !alive) return;
            meleeRoutine = StartCoroutine(AimMeleeOffset(t, gp));
        }

        IEnumerator AimMeleeOffset(Target target, GunPosition gunPosition)
        {
            #region Rate Of Punch

            // A zero punch rate waits a single physics step. The stick is then pointed at the
            // target without noise, and it is not released here.
            if (commander.assetManager.asset.meleePunchRate == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return new WaitForSeconds(commander.assetManager.asset.meleePunchRate);
            }

            #endregion

            gunPosition.BotJoystick(sight.NormalizedDirection(target.transform));

            meleeRoutine = null;
        }

        /// <summary>
        /// Releases the stick when the melee command reports no valid attack.
        /// </summary>
        void FalseMeleeCallback()
        {
            gunPos.BotJoystick(Vector2.zero);
        }

        #endregion

        #endregion

        #endregion


        /// <summary>
        /// Inspector-set rig parts and joint ranges. The normal ranges apply when facing right and
        /// the flip ranges when facing left; the defaults mirror each other, such as elbows -150..0
        /// against 0..150.
        /// </summary>
        [System.Serializable]
        internal class IAnimationProperties
        {
            [SerializeField] internal SpriteRenderer[] spritesToFlip;
            [SerializeField] internal Transform[]      transformToFlip;
            [SerializeField] internal SpringManager[]  springManager;
            [SerializeField] internal HingeJoint2D[]   elbowJoints;
            [SerializeField] internal HingeJoint2D[]   kneeJoints;

            [SerializeField] internal float elbowNormalMin = -150;
            [SerializeField] internal float elbownNormalMax;
            [SerializeField] internal float elbowFlipMin;
            [SerializeField] internal float elbowFlipMax = 150;

            [SerializeField] internal float kneeNormalMin;
            [SerializeField] internal float kneeNormalMax = 100;
            [SerializeField] internal float kneeFlipMin    = -100;
            [SerializeField] internal float kneeFlipMax;
        }

        /// <summary>
        /// checkGround is not serialized, so every bot starts with ground checking on.
        /// </summary>
        [System.Serializable]
        internal class IBalanceProperties
        {
            [SerializeField] internal Rigidbody2D chestRb;
            [SerializeField] internal bool        isGroundHit;

            /// <summary>
            /// Serves both as the ground ray's length and as the hover height above the hit point.
            /// </summary>
            [SerializeField]
            internal float desiredHeight = 4;

            [SerializeField]
            internal float pullUpForce = 600;
            /// <summary>
            /// Seconds of vertical velocity used to predict position, so the pull eases off before
            /// the target height is reached.
            /// </summary>
            [SerializeField]
            internal float leadTime = 0.12f;
            [SerializeField]
            internal bool maintainHeight = true;

            internal bool checkGround = true;

            [SerializeField]
            internal bool keepUpRight = true;
            [SerializeField]
            internal float uprightForce = 5;
            [SerializeField]
            internal float uprightOffset = 2;
            [SerializeField]
            internal float additionalUpwardForce;
            [SerializeField]
            internal float dampenAngularForce = 0;

            /// <summary>
            /// MidAirBalance picks one of these three upright forces each Update: rising in the
            /// air, falling, or grounded.
            /// </summary>
            [SerializeField]
            internal float midAirUpRightForce = 20;

            [SerializeField]
            internal float downUpRightForce = 40;
            [SerializeField]
            internal float standUpRightForce = 500;

            /// <summary>
            /// Leg spring frequencies: soft while rising in the air, stiffer when falling or
            /// grounded.
            /// </summary>
            [SerializeField]
            internal float midAirSpringFreq = 1;

            [SerializeField]
            internal float downSpringFreq = 5;
        }

        [System.Serializable]
        internal class IMoveProperties
        {
            #region MoveObjects

            #region MovingLegs
            [SerializeField] internal SpringJoint2D[] legsSJ;
            #endregion

            #endregion

            #region MoveProps

            #region Stop

            /// <summary>
            /// Horizontal speed removed per physics step by CharacterStop.
            /// </summary>
            [SerializeField] internal float stopVel = 0.3f;

            #endregion

            #region SideJump

            [SerializeField] internal float sideJumpVel = 45f;

            #endregion

            #region Horizontal

            /// <summary>
            /// horSpeed scales both the walking force and a jump's horizontal velocity. maxVelX
            /// caps horizontal speed every physics step.
            /// </summary>
            [SerializeField] internal float horSpeed = 60f;
            [SerializeField] internal float maxVelX  = 10;

            #endregion

            #region Jump

            /// <summary>
            /// The vertical velocity set directly at the start of each path jump.
            /// </summary>
            [SerializeField] internal float jumpForce = 80f;

            // If AI "y_direction" larger then "y_directionCheck", AI jumps
            [SerializeField] [Range(0.1f, 1f)] internal float y_directionCheck = .5f;

            #endregion

            #endregion
        }
    }
}
