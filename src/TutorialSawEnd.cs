/*
 * Ends the saw tutorial on the first body or enemyBody collision: switches to endCam, makes the
 * ragdoll heavier and its joints breakable, and enables the water buoyancy effector. It then fades
 * the water and saw colours while easing time scale to endTimeScale; two real seconds after the
 * ramp ends, time scale is reset and "winPanel" is broadcast. Start also sets
 * GGManager.isTutorial.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Ragdoll.HealthSystem;
using UnityEngine;

public class TutorialSawEnd : MonoBehaviour
{

    public BuoyancyEffector2D effector;
    public SpriteRenderer waterSprite;
    public Color waterEndColor;

    public SpriteRenderer[] sawSprites;
    public Color sawEndColor;
    public float changeColorTime;

    public float breakForce;
    public float breakTorque;

    public CinemachineVirtualCamera endCam;

    public float endTimeScale;
    public float changeTime;
    public float fullTimescaleWaitTime;

    private bool applied;

    void Start()
    {
        GGManager.Log("TutorialSawEnd Start ------------" + gameObject.name);
        GGManager.isTutorial = true;
    }


    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("body") ||
            other.gameObject.layer == LayerMask.NameToLayer("enemyBody"))
        {
            if (!applied)
            {
                // Resets only timeScale; the physics step is set by the ramp that starts below.
                Time.timeScale = 1;
                endCam.enabled = true;

                // Uses the parent's hierarchy when there is one, so every limb under the ragdoll
                // root is changed, not only the part that hit.
                if (other.transform.parent != null)
                {
                    ChangeRb(other.transform.parent.GetComponentsInChildren<Rigidbody2D>());
                    ChangeSprings(other.transform.parent.GetComponentsInChildren<SpringJoint2D>());
                }
                else
                {
                    ChangeRb(other.transform.GetComponentsInChildren<Rigidbody2D>());
                    ChangeSprings(other.transform.GetComponentsInChildren<SpringJoint2D>());
                }

                effector.enabled = true;
                StartCoroutine(ChangeColor());
                StartCoroutine(ChangeTimeScale());
                applied = true;
            }
        }
    }

    void ChangeRb(Rigidbody2D[] array)
    {
        foreach (var rb in array)
        {
            // Gravity, mass and drag are overwritten with fixed values on every part.
            rb.gravityScale = 5;
            rb.mass = 2;
            rb.angularDrag = 2;
            rb.drag = 2;

            var hinge = rb.GetComponent<HingeJoint2D>();
            if (hinge != null)
            {
                // Hinges and springs share breakForce and breakTorque, so the ragdoll can tear
                // apart under load.
                hinge.breakForce = breakForce;
                hinge.breakTorque = breakTorque;
            }
        }
    }

    void ChangeSprings(SpringJoint2D[] array)
    {
        foreach (var spring in array)
        {
            if (spring != null)
            {
                spring.breakForce = breakForce;
                spring.breakTorque = breakTorque;
            }
        }
    }

    IEnumerator ChangeColor()
    {
        yield return new WaitForSecondsRealtime(fullTimescaleWaitTime);
        float percent = 0;
        Color waterStartColor = waterSprite.color;
        // Every saw fades from the first saw's starting colour, so saws that began with other
        // colours jump to it on the first step.
        Color sawStartColor = sawSprites[0].color;
        while (percent <= 1)
        {
            // Time.deltaTime is scaled, so this fade slows as ChangeTimeScale lowers time scale;
            // Color.Lerp clamps percent above 1.
            percent += Time.deltaTime / changeColorTime;
            waterSprite.color = Color.Lerp(waterStartColor, waterEndColor, percent);

            foreach (var spr in sawSprites)
            {
                spr.color = Color.Lerp(sawStartColor, sawEndColor, percent);
            }
            yield return null;
        }

        waterSprite.color = waterEndColor;
        foreach (var spr in sawSprites)
        {
            spr.color = sawEndColor;
        }
    }

    IEnumerator ChangeTimeScale()
    {
        float percent = 0;
        while (percent < 1)
        {
            // Progress uses scaled deltaTime, so the ramp itself slows as time scale drops.
            percent += Time.deltaTime / changeTime;
            Time.timeScale = Mathf.Lerp(1, endTimeScale, percent);
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }

        Time.timeScale = endTimeScale;
        Time.fixedDeltaTime = 0.02F * Time.timeScale;

        StartCoroutine(EndMessage());
    }

    IEnumerator EndMessage()
    {
        // Real-time wait, so the lowered time scale does not lengthen it.
        yield return new WaitForSecondsRealtime(2f);

        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;
        Messenger<bool>.Broadcast("winPanel", false);
    }
}
