/*
 * Drives a ragdoll's two arms for melee through their hinge joints. StopMelee turns motors and
 * limits off and hides the knuckles; SetNormalJoints or SetFlippedJoints set limits and motors for
 * the facing and show them. While the GunPosition is in melee and the stick is held, Update fires
 * alternating punches, each zeroing a knuckle's velocity and adding an impulse along the stick,
 * with punchTime timing the left hand, the delayed right hand and the cooldown. MeleeHand groups
 * one arm's joints and knuckle.
 */
using Photon.Pun;
using System;
using UnityEngine;

namespace Ragdoll.Arena
{
    public class MeleeCon : MonoBehaviour
    {
        GunPosition gp;
        [Space]
        public float shoulderNormalMin = -150;
        public float shoulderNormalMax = -30;
        public float shoulderFlipMin = 150;
        public float shoulderFlipMax = 30;
        [Space]
        public float elbowNormalMin = -130;
        public float elbowFlipMin = 130;
        [Space]
        public float elbowMotorForce = -700;
        public float elbowMotorTorque = 100;
        public float shoulderMotorForce = 400;
        public float shoulderMotorTorque = 100;
        public float punchForce = 40;
        public float cooldown = .5f;
        public float leftRightDelta = .25f;

        public MeleeHand leftHand;
        public MeleeHand rightHand;

        public float elbowNormalMax;
        public float elbowFlipMax;

        /// <summary>
        /// Seconds since the last reset; pinned just past cooldown after a left punch.
        /// </summary>
        float punchTime;
        /// <summary>
        /// True after the left hand has punched and the right has not yet followed.
        /// </summary>
        bool leftPunched;

        CircleCollider2D trigger;

        /// <summary>
        /// Bots toggle the trigger from their stick rather than from the control setting.
        /// </summary>
        internal bool isBot;

        // Start is called before the first frame update
        void Start()
        {
            gp = GetComponent<GunPosition>();
            trigger = GetComponent<CircleCollider2D>();
            // Starting at cooldown lets the first left punch fire as soon as any time passes.
            punchTime = cooldown;

            StopMelee();
        }

        /// <summary>
        /// Motor values go in as speed then max torque: elbowMotorForce becomes the elbow motor
        /// speed and elbowMotorTorque its torque limit.
        /// </summary>
        internal void SetNormalJoints()
        {
            leftHand.SetNormalPosition(elbowNormalMin, elbowNormalMax, shoulderNormalMin, shoulderNormalMax);
            leftHand.SetMotor(leftHand.elbow, elbowMotorForce, elbowMotorTorque);
            leftHand.SetMotor(leftHand.shoulder, shoulderMotorForce, shoulderMotorTorque);

            rightHand.SetNormalPosition(elbowNormalMin, elbowNormalMax, shoulderNormalMin, shoulderNormalMax);
            rightHand.SetMotor(rightHand.elbow, elbowMotorForce, elbowMotorTorque);
            rightHand.SetMotor(rightHand.shoulder, shoulderMotorForce, shoulderMotorTorque);

            EnableKnuckles(true);
        }

        /// <summary>
        /// Same as SetNormalJoints with the flip limits and negated motor speeds, so the arms pull
        /// the other way.
        /// </summary>
        internal void SetFlippedJoints()
        {
            leftHand.SetFlippedPosition(elbowFlipMin, elbowFlipMax, shoulderFlipMin, shoulderFlipMax);
            leftHand.SetMotor(leftHand.elbow, -elbowMotorForce, elbowMotorTorque);
            leftHand.SetMotor(leftHand.shoulder, -shoulderMotorForce, shoulderMotorTorque);

            rightHand.SetFlippedPosition(elbowFlipMin, elbowFlipMax, shoulderFlipMin, shoulderFlipMax);
            rightHand.SetMotor(rightHand.elbow, -elbowMotorForce, elbowMotorTorque);
            rightHand.SetMotor(rightHand.shoulder, -shoulderMotorForce, shoulderMotorTorque);

            EnableKnuckles(true);
        }

        [PunRPC]
        internal void StopMelee()
        {
            leftHand.EnableMotor(leftHand.elbow, false);
            leftHand.EnableMotor(leftHand.shoulder, false);
            leftHand.shoulder.useLimits = false;
            leftHand.elbow.useLimits = false;

            rightHand.EnableMotor(rightHand.elbow, false);
            rightHand.EnableMotor(rightHand.shoulder, false);
            rightHand.shoulder.useLimits = false;
            rightHand.elbow.useLimits = false;

            EnableKnuckles(false);
            gp.melee = false;
        }

        private void EnableKnuckles(bool b)
        {
            if (rightHand.knuckle.gameObject.activeInHierarchy != b)
                rightHand.knuckle.gameObject.SetActive(b);
            if (leftHand.knuckle.gameObject.activeInHierarchy != b)
                leftHand.knuckle.gameObject.SetActive(b);
        }

        // Update is called once per frame
        void Update()
        {
            punchTime += Time.deltaTime;

            SetTrigger();

            if (gp.melee)
            {
                if(gp.joystick != Vector2.zero)
                {
                    Punches();
                }

                // From 0.1 seconds after a right punch until cooldown, elbow motors pull the
                // forearms back; after a left punch punchTime is already past cooldown, so this
                // waits for the right hand.
                if (punchTime > .1f && punchTime < cooldown)
                {
                    leftHand.EnableMotor(leftHand.elbow, true);
                    rightHand.EnableMotor(rightHand.elbow, true);
                }

                // Releasing the stick turns shoulder motors on; if only the left hand had punched,
                // the pair is cut short and a full cooldown starts, so the next press begins with
                // the left again.
                if (gp.joystick == Vector2.zero)
                {
                    leftHand.EnableMotor(leftHand.shoulder, true);
                    rightHand.EnableMotor(rightHand.shoulder, true);
                    
                    if(leftPunched)
                    {
                        punchTime = 0;
                        leftPunched = false;
                    }
                }
            }
        }

        /// <summary>
        /// Human players get the trigger only with the moveAndShoot control type, bots only while
        /// their stick is non-zero; it is only written on change.
        /// </summary>
        void SetTrigger()
        {
            if(trigger != null)
            {
                if (!isBot)
                {
                    var typeInput = (InputType)PlayerGlobalSettings.Instance.ControlsType;
                    if (typeInput == InputType.moveAndShoot && !trigger.enabled)
                    {
                        trigger.enabled = true;
                    }
                    else if (typeInput != InputType.moveAndShoot && trigger.enabled)
                    {
                        trigger.enabled = false;
                    }
                }
                else
                {
                    if (gp.joystick != Vector2.zero && !trigger.enabled)
                    {
                        trigger.enabled = true;
                    }
                    else if (gp.joystick == Vector2.zero && trigger.enabled)
                    {
                        trigger.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// With cooldown 0.5 and leftRightDelta 0.25, left fires once punchTime passes 0.5 and is
        /// pinned to 0.501; right fires at 0.75 or later, then punchTime returns to 0. In the
        /// left's own frame 0.501 is below 0.75, so both fire together only if leftRightDelta is
        /// 0.001 or less.
        /// </summary>
        void Punches()
        {
            if (punchTime > cooldown)
            {
                if (!leftPunched)
                    LeftPunch();

                if(punchTime >= cooldown + leftRightDelta)
                    RightPunch();
            }
        }

        void LeftPunch()
        {
            Punch(leftHand);

            punchTime = cooldown + .001f;
            leftPunched = true;
        }

        void RightPunch()
        {
            Punch(rightHand);
            punchTime = 0;
            leftPunched = false;
        }

        void Punch(MeleeHand hand)
        {
            // The punching arm's motors go off so the impulse swings it freely.
            hand.EnableMotor(hand.elbow, false);
            hand.EnableMotor(hand.shoulder, false);
            EnableKnuckles(true);

            hand.knuckle.velocity = Vector2.zero;
            // The stick is normalized, so punch strength is the same at any tilt.
            hand.knuckle.AddForce(gp.joystick.normalized * punchForce, ForceMode2D.Impulse);

            if (hand.punchCon != null && hand.punchCon.anim != null)
                hand.punchCon.anim.SetTrigger("PunchAnim");
        }
    }


    [Serializable]
    public class MeleeHand
    {
        public HingeJoint2D shoulder;
        public HingeJoint2D elbow;
        public Rigidbody2D knuckle;
        public Knuckle punchCon;

        internal void SetNormalPosition(float elbowNormalMin, float elbowNormalMax, float shoulderNormalMin, float shoulderNormalMax)
        {
            // Fixed elbow rotation for this facing, set before the limits; the flipped version
            // negates w.
            elbow.transform.rotation = new Quaternion(0, 0, 1, .4f);
            SetLimits(elbow, elbowNormalMin, elbowNormalMax);
            SetLimits(shoulder, shoulderNormalMin, shoulderNormalMax);
        }

        internal void SetFlippedPosition(float elbowFlipMin, float elbowFlipMax, float shoulderFlipMin, float shoulderFlipMax)
        {
            elbow.transform.rotation = new Quaternion(0, 0, 1, -.4f);
            SetLimits(elbow, elbowFlipMin, elbowFlipMax);
            SetLimits(shoulder, shoulderFlipMin, shoulderFlipMax);
        }

        private void SetLimits(HingeJoint2D joint2D, float min, float max)
        {
            // Joint limits and motors are structs: copy, change, then assign back, or the joint
            // keeps its old values.
            JointAngleLimits2D limits = joint2D.limits;
            limits.max = max;
            limits.min = min;
            joint2D.limits = limits;

            EnableLimit(joint2D, true);
        }

        internal void SetMotor(HingeJoint2D joint2D, float speed, float force)
        {
            JointMotor2D motor = joint2D.motor;
            motor.motorSpeed = speed;
            motor.maxMotorTorque = force;
            joint2D.motor = motor;

            EnableMotor(joint2D, true);
        }

        internal void EnableMotor(HingeJoint2D joint2D, bool b)
        {
            // Null joints are skipped and the flag is only written when it changes.
            if(joint2D != null && joint2D.useMotor != b)
                joint2D.useMotor = b;
        }

        private void EnableLimit(HingeJoint2D joint2D, bool b)
        {
            if (joint2D != null && joint2D.useLimits != b)
                joint2D.useLimits = b;
        }
    }
}
