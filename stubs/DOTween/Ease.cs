// Stand-in for DOTween's Ease and its easing functions (DG.Tweening): the easings src/ names, standard formulas.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This stub declares only these eleven easings, starting at Linear. DOTween's Ease has many
    /// more members and starts with Unset, so the numeric values differ.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InCubic, OutQuart, OutExpo, OutBack, OutElastic, OutBounce }

    internal static class EaseManager
    {
        const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        // p: elapsed fraction 0..1; overshoot: OutBack's overshoot or OutElastic's amplitude; period: OutElastic's period (0 = 0.3).
        internal static float Evaluate(Ease ease, float p, float overshoot, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - (float)Math.Cos(p * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(p * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1);
                case Ease.OutQuad: return -p * (p - 2);
                case Ease.InCubic: return p * p * p;
                case Ease.OutQuart: { float q = p - 1; return 1 - q * q * q * q; }
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                case Ease.OutBack: { float q = p - 1; return q * q * ((overshoot + 1) * q + overshoot) + 1; }
                case Ease.OutElastic:
                {
                    if (p <= 0) return 0;
                    if (p >= 1) return 1;
                    float per = period > 0 ? period : 0.3f, amp = overshoot, shift;
                    if (amp < 1) { amp = 1; shift = per / 4; }
                    else shift = per / TwoPi * (float)Math.Asin(1 / amp);
                    return amp * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - shift) * TwoPi / per) + 1;
                }
                case Ease.OutBounce:
                    if (p < 1 / 2.75f) return 7.5625f * p * p;
                    if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return p;
            }
        }
    }
}
