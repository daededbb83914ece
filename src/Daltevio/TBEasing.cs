/*
 * Easing helpers that map progress values onto eased curves.
 */
using UnityEngine;

namespace Daltevio {
    /// <summary>
    /// Easing
    /// </summary>
    public class TBEasing {

        /// <summary>
        /// Quadratic ease-in-out from b to b + c over duration d; with the defaults, t = 0.25 gives
        /// 0.125 and t = 0.75 gives 0.875.
        /// </summary>
        public static float EaseInOutQuad (float t, float b = 0, float c = 1, float d = 1) {
            t /= d/2f;
            if (t < 1f) return c/2f*t*t + b;
            t--;
            return -c/2f * (t*(t-2f) - 1f) + b;
        }

        public static float EaseSin(float t) {
            return Mathf.Sin(t * Mathf.PI * .5f);
        }

        /// <summary>
        /// Staggers a fade across objects: each rises as fadeT passes its position index/(count-1).
        /// E.g. 5 objects, index 2, fadeT 0.5, breadth 0.2 give (0.6 - 0.5) / 0.2 = 0.5, eased to
        /// about 0.71.
        /// </summary>
        public static float MultiObjectFade(float fadeT, int currentIndex, int numObjects, float breadth = 0.2f) {
            float n = currentIndex / (numObjects-1f);
            float val = (1 - n - 1 + fadeT * (1 + breadth)) / breadth;
            val = Mathf.Clamp01(val);
            val = EaseSin(val);
            return val;
        }
    }
}
