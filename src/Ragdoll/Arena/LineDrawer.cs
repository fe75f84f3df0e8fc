/*
 * Draws a shot line that flashes thin, turns thick and solid, then shrinks away. DrawLine raycasts
 * forward, SetLineSegments sizes the LineRenderer and EdgeCollider2D to the hit distance, and the
 * FadeLine coroutine runs the thin, thick and fade phases before deactivating the object. While
 * the collider is on, any rigidbody touching the line is pushed along its direction by lineForce.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Arena
{
    public class LineDrawer : MonoBehaviour
    {
        public Gradient thinGrad;
        public float thinWidth;
        public float thinTime;

        public Material[] thickMat;
        public Material thinLineMat;
        public float fadeTime;


        public float rayLenght;
        public float maxSegmentLenght;

        public LayerMask layersToHit;

        LineRenderer line;
        EdgeCollider2D col;

        [HideInInspector] public float lineForce;

        float startWidth;
        LayerMask newLayers;

        Gradient startColor;

        // Start is called before the first frame update
        void Awake()
        {
            line = GetComponent<LineRenderer>();
            col = GetComponent<EdgeCollider2D>();

            startWidth = line.startWidth;
            startColor = line.colorGradient;
        }

        private void OnEnable()
        {
            // Re-enabling starts the line without collision and at full width, undoing the
            // previous fade.
            col.enabled = false;
            line.startWidth = startWidth;
        }

        public void DrawLine(LayerMask layer)
        {
            // The hit mask drops layer 31 when the caller passes the player bullet layer, and
            // layer 30 otherwise.
            if (layer == GlobalController.instance.gameSettings.layerMask.playerBulletLayer)
            {
                newLayers = layersToHit & ~(1 << 31);
            }
            else
            {
                newLayers = layersToHit & ~(1 << 30);
            }


            // Trigger colliders are left out of this one raycast; the global setting is set back
            // to true right after.
            Physics2D.queriesHitTriggers = false;
            var hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
            Physics2D.queriesHitTriggers = true;

            SetLineSegments(hit);

            StartCoroutine(FadeLine());
        }


        void SetLineSegments(RaycastHit2D hit)
        {
            float lineLength;

            if (hit)
            {
                lineLength = Vector2.Distance(transform.position, hit.point);
                
            }
            else
            {
                lineLength = rayLenght;
            }


            // Segment count is length over maxSegmentLenght rounded, at least 1: length 10 with
            // max 3 gives 3 segments of about 3.33, so points at x = 0, 3.33, 6.67 and 10.
            var segments = Mathf.RoundToInt(lineLength / maxSegmentLenght);
            if (segments < 1)
                segments = 1;

            var segmentLength = lineLength / segments;

            Vector3[] positions = new Vector3[segments + 1];

            for (int i = 0; i < segments + 1; i++)
            {
                positions[i] = new Vector3(segmentLength * i, 0, 0);
            }

            line.positionCount = segments + 1;
            line.SetPositions(positions);

            var points = col.points;
            // Moves the collider's second point to the line's end plus one unit along x; the
            // collider needs at least two points.
            points[1] = positions[positions.Length - 1] + new Vector3(1f, 0);
            col.points = points;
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
            SetThinLine();
            yield return new WaitForSeconds(thinTime);
            SetThickLine();

            // Collision only starts once the line is thick.
            col.enabled = true;

            float time = 0;
            while (time < 1)
            {
                // time runs from 0 to 1 over fadeTime seconds and width falls in step, so halfway
                // through the width is half of startWidth.
                time += Time.deltaTime / fadeTime;
                line.startWidth = startWidth - startWidth * time;

                yield return null;
            }

            gameObject.SetActive(false);
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.rigidbody != null)
            {
                other.rigidbody.AddForce(transform.right * lineForce, ForceMode2D.Impulse);
            }
        }
    }
}
