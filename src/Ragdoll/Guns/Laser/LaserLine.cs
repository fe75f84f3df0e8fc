/*
 * Draws a timed laser beam and applies its hits. DrawLaser raycasts from the object's position
 * along its right axis. SetLineSegments turns the hit distance, or the full ray length on a miss,
 * into evenly spaced line points, a particle shape centred on the beam and the end point of the
 * edge collider. FadeLine then enables the collider, holds the thick style for timeShooting
 * seconds and calls Reuse, which asks the turret to shoot again and deactivates the object. The
 * turret must set turret, timeShooting and lineForce before calling DrawLaser.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable // disable all warnings
namespace Ragdoll.Guns.Laser
{
    [RequireComponent(typeof(LineRenderer), typeof(EdgeCollider2D))]
    internal class LaserLine : MonoBehaviour
    {
        //line renderer visuals
        [SerializeField] LineRenderer line;
        [SerializeField] Gradient thinGrad;
        [SerializeField] float thinWidth;
        [SerializeField] float thinTime;
        [SerializeField] Material[] thickMat;
        [SerializeField] Material thinLineMat;
        //hit detection/act
        [SerializeField] float rayLenght, maxSegmentLenght;
        [SerializeField] LayerMask layersToHit;
        [SerializeField] internal EdgeCollider2D col;
        [SerializeField] ParticleSystem system;
        internal float lineForce;
        float startWidth;
        internal LaserTurret turret;
        internal float timeShooting;
        private LayerMask newLayers;
        Gradient startColor;
        Coroutine cor;

        private void Awake()
        {
            // Captures the width and gradient set on the renderer so SetThickLine and OnEnable can
            // restore them after SetThinLine changes them.
            startWidth = line.startWidth;
            startColor = line.colorGradient;
        }

        private void OnEnable()
        {
            // The collider stays off until FadeLine starts, so a re-enabled beam cannot push
            // anything before it has been drawn.
            col.enabled = false;
            line.startWidth = startWidth;
        }

        internal void DrawLaser(LayerMask layer)
        {
            // Masking with int.MaxValue clears bit 31, so layer 31 is never hit; the result is
            // stored because the collision handlers raycast with it too.
            newLayers = layersToHit & int.MaxValue;
            // Trigger colliders are ignored for this one query, and the global setting is then set
            // back to true.
            Physics2D.queriesHitTriggers = false;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
            Physics2D.queriesHitTriggers = true;
            SetLineSegments(hit);
            cor = StartCoroutine(FadeLine());
        }

        void SetLineSegments(RaycastHit2D hit)
        {
            //segments
            float lenght = hit? Vector2.Distance(transform.position, hit.point) : rayLenght;
            // Example: a hit 7 units away with maxSegmentLenght 3 gives 2.33, which rounds to 2
            // segments of 3.5, so the points sit at x = 0, 3.5 and 7.
            int segments = Mathf.RoundToInt(lenght / maxSegmentLenght);
            // A beam shorter than half a segment rounds to 0 segments; clamping to 1 avoids
            // dividing by zero and keeps at least two points.
            if (segments < 1) segments = 1;
            float segmentLenght = lenght / segments;
            
            Vector3[] points = new Vector3[segments + 1];

            var shape = system.shape;
            // The radius is half the length and the emitter is moved to x = radius, so a 6-unit
            // beam gets a radius-3 shape centred at x = 3 that spans 0 to 6.
            shape.radius = lenght / 2;

            Vector3 pos = system.gameObject.transform.localPosition;
            system.gameObject.transform.localPosition = new Vector3(shape.radius, pos.y, pos.z);

            for (int i = 0; i < segments + 1; i++)
            {
                points[i] = new Vector3(segmentLenght * i, 0, 0);
            }

            line.positionCount = segments + 1;
            line.SetPositions(points);

            //collider
            var newPoints = col.points;
            // Only the second collider point is moved to the beam end; the first keeps its value,
            // and col.points needs at least two entries.
            newPoints[1] = points[points.Length - 1];
            col.points = newPoints;
        }

        void SetThinLine()
        {
            line.colorGradient = thinGrad;
            line.startWidth = thinWidth;
            line.material = thinLineMat;
        }

        void SetThickLine()
        {
            line.colorGradient = startColor;
            line.startWidth = startWidth;
            line.materials = thickMat;
        }

        IEnumerator FadeLine()
        {
            col.enabled = true;
            float i = 0;
            // Re-applies the thick style each frame until timeShooting seconds have passed.
            while (i < timeShooting)
            {
                SetThickLine();
                i += Time.deltaTime;
                yield return null;
            }
            yield return null;
            Reuse();
        }

        void Reuse()
        {
            // Reuse runs from inside FadeLine, so stopping cor ends that same coroutine.
            if (cor != null) StopCoroutine(cor);
            // The turret is asked for its next shot before this object deactivates, which keeps
            // the fire-and-rest cycle going.
            turret.Shoot();
            gameObject.SetActive(false);
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Gives an impulse along the beam's direction, scaled by lineForce.
            if (other.rigidbody != null)
                other.rigidbody.AddForce(transform.right * lineForce, ForceMode2D.Impulse);

            if (other.gameObject != null)
            {
                // Raycasting again with the stored mask shortens or lengthens the beam to whatever
                // it now reaches.
                RaycastHit2D newHit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
                SetLineSegments(newHit);
            }
        }
        private void OnCollisionExit2D(Collision2D other)
        {
            if (other.gameObject != null)
            {
                RaycastHit2D newHit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
                SetLineSegments(newHit);
            }
        }
    }
}
