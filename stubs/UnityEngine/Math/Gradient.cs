// Stand-in for UnityEngine's Gradient, GradientColorKey and GradientAlphaKey (Unity is not available here)
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Blend mode: colour and alpha are each blended linearly between their keys, held past the ends.
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
                c = Blend(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, time);
            if (alphaKeys != null && alphaKeys.Length > 0)
                c.a = Blend(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(0f, 0f, 0f, alphaKeys[i].alpha), time).a;
            return c;
        }

        static Color Blend(int n, Func<int, float> timeOf, Func<int, Color> colorOf, float time)
        {
            if (time <= timeOf(0)) return colorOf(0);
            for (int i = 1; i < n; i++)
                if (time <= timeOf(i))
                {
                    float t0 = timeOf(i - 1), dt = timeOf(i) - t0;
                    return Color.Lerp(colorOf(i - 1), colorOf(i), dt > 0f ? (time - t0) / dt : 1f);
                }
            return colorOf(n - 1);
        }
    }
}
