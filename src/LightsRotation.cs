/*
 * Moves a sprite light upward in a swaying path. Its tilt and horizontal offset both follow
 * rotCurve over time, and it moves up at verSpeed. Above maxY it jumps back to its start point
 * with a new random scale from 0.5 to 1, an x offset within ±2 of its start, and a delay of
 * startDelay plus 0 to 1. Its alpha is picked once at Start, between 0.3 and 0.8.
 */
using UnityEngine;

public class LightsRotation : MonoBehaviour
{
    public AnimationCurve rotCurve;
    public float timeMod;
    public float curveMod;
    public float delay;
    public float horCurveMod;
    public float verSpeed;
    public float maxY;

    private Vector2 startPoint;
    private float posX;
    private float startPosX;
    private float startDelay;
    private SpriteRenderer rend;

    void Start()
    {
        startPoint = transform.position;
        posX = transform.position.x;
        startDelay = delay;
        startPosX = posX;
        rend = GetComponent<SpriteRenderer>();
        ChangeScale();
        ChangePos();
        ChangeDelay();
        ChangeColor();
    }

    void Update()
    {
        // Time is negative until delay seconds have passed since load, and the light stays still
        // until then.
        float time = Time.time - delay;
        if (time >= 0) {
            float rot = rotCurve.Evaluate(time * timeMod) * curveMod;
            transform.rotation = Quaternion.Euler(0, 0, rot);
            Vector2 pos = transform.position;
            // x swings around posX by the curve value times horCurveMod, the same curve sample
            // that drives the tilt.
            pos.x = posX + rotCurve.Evaluate(time * timeMod) * horCurveMod;
            transform.position = pos;
            // Translate works in local space, so the upward move follows the tilt just applied.
            transform.Translate(Vector2.up * verSpeed * Time.deltaTime);
            if (transform.position.y > maxY) {
                transform.position = startPoint;
                ChangeScale();
                ChangePos();
                ChangeDelay();
                time = 0;
            }
        }
    }

    private void ChangeScale() {
        float scaleZ = UnityEngine.Random.Range(0.5f, 1f);
        transform.localScale = Vector3.one * scaleZ;
    }

    private void ChangePos() {
        float delta = UnityEngine.Random.Range(-2f, 2f);
        posX = startPosX + delta;
    }

    private void ChangeDelay() {
        float delta = UnityEngine.Random.Range(0, 1f);
        delay = startDelay + delta;
    }

    private void ChangeColor() {
        float alpha = UnityEngine.Random.Range(0.3f, 0.8f);
        rend.color = new Color(1, 1, 1, alpha);
    }
}
