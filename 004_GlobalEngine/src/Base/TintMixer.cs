/*
 * Mixes colours with integer arithmetic on 0–255 channels. In every mode, alpha is the product of
 * both alphas scaled back to 0–255.
 */
using System;
using Microsoft.Xna.Framework;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Combines an element's own colour with the tint it is drawn with.
    /// </summary>
    public static class TintMixer
    {
        public static Color Mix(Color color, Color tint)
        {
            return Mix(color, tint, TintMixMode.Smart);
        }

        public static Color Mix(Color color, Color tint, TintMixMode mode)
        {
            // Example: alphas 255 and 128 give 255*128/255 = 128; integer division rounds down.
            var alpha = color.A * tint.A / 255;
            switch (mode)
            {
                case TintMixMode.TintAndRgba:
                    return new Color((color.R + tint.R) / 2, (color.G + tint.G) / 2, (color.B + tint.B) / 2, alpha);
                case TintMixMode.Darken:
                    return new Color(Math.Min(color.R, tint.R), Math.Min(color.G, tint.G), Math.Min(color.B, tint.B), alpha);
                default:
                    // Smart: a white tint keeps the colour. Example: R 200 with tint R 128 gives
                    // 200*128/255 = 100.
                    return new Color(color.R * tint.R / 255, color.G * tint.G / 255, color.B * tint.B / 255, alpha);
            }
        }
    }
}
