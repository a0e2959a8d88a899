using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// Maps t from 0 to 1 onto a value between from and to, either linearly or with an overshoot
    /// curve.
    /// </summary>
    public static class Easing
    {
        private const float BACK_OVERSHOOT = 1.70158f;

        public static float Ease(EaseType type, float from, float to, float t)
        {
            // Values of t outside 0 to 1 are clamped first, so the result starts at from and ends
            // at to.
            t = Mathf.Clamp01(t);
            if (type == EaseType.OutBack)
            {
                float u = t - 1f;
                // At t = 0.5, u = -0.5 gives 1 - 2.70158·0.125 + 1.70158·0.25 ≈ 1.088. With from 0
                // and to 10 that is about 10.88, past the target, before returning to exactly 10
                // at t = 1.
                t = 1f + (BACK_OVERSHOOT + 1f) * u * u * u + BACK_OVERSHOOT * u * u;
            }
            return from + (to - from) * t;
        }
    }
}
