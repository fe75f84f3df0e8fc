/*
 * Fades each star material's alpha along the shared curve, each with its own start delay and
 * speed. The timeMod and delay arrays must be at least as long as mat. Disabling puts every
 * material back to opaque white.
 */
using UnityEngine;

public class StarsMaterialAnimator : MonoBehaviour
{
    public Material[] mat;
    public AnimationCurve curve;
    public float[] timeMod;
    public float[] delay;
    
    void Update() {
        for (int i = 0; i < mat.Length; i++) {
            // Before its delay, a material keeps whatever colour it had.
            if (Time.time > delay[i])
                mat[i].color = new Color(1, 1, 1, curve.Evaluate((Time.time - delay[i]) * timeMod[i]));
        }
    }

    private void OnDisable() {
        foreach (var item in mat) {
            item.color = Color.white;
        }
    }
}
