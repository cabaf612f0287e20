/*
 * Eases a progress value over time, interpolating from nextProgressPrev toward nextProgressTarget
 * as elapsed time over manualTime grows.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.util
{
    public static class MathHelper
    {
        public static float CalculateATS(float startTime, float manualTime, float nextProgressTarget, float nextProgressPrev)
        {
            float delta = Time.time - startTime;

            float weight = delta / manualTime;
            // The weight w starts at 1, which returns nextProgressPrev, and falls to 0, which
            // returns nextProgressTarget. For example, with 1s elapsed, manualTime 2 and target 1,
            // the ratio is 0.5, w is 0.5, and with prev 0 the result is 0.5.
            float w = Mathf.Max( 0f, 1f - (weight / nextProgressTarget) );
            return Mathf.Lerp( nextProgressTarget, nextProgressPrev, w);
        }
    }
}
