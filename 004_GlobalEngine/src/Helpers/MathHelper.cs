using System;

namespace GlobalEngine.Helpers
{
    /// <summary>
    /// Easing curves. Each takes the start and end values and the progress (0 to 1) and returns
    /// the value itself.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// Fast at first, slowing towards the end: the progress goes through a square root.
        /// </summary>
        public static float XSquareRootCurve(float start, float end, float t)
        {
            t = Clamp01(t);
            return start + (end - start) * (float)Math.Sqrt(t);
        }

        /// <summary>
        /// Slow at both ends and fast in the middle, from exactly start to exactly end.
        /// </summary>
        public static float SigmoidCurve(float start, float end, float t)
        {
            t = Clamp01(t);
            const double steepness = 10;
            double low = Sigmoid(-steepness / 2), high = Sigmoid(steepness / 2);
            var normalized = (Sigmoid(steepness * (t - 0.5)) - low) / (high - low);
            return start + (end - start) * (float)normalized;
        }

        private static double Sigmoid(double x)
        {
            return 1 / (1 + Math.Exp(-x));
        }

        private static float Clamp01(float t)
        {
            return t < 0 ? 0 : t > 1 ? 1 : t;
        }
    }
}
