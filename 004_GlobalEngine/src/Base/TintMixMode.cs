namespace GlobalEngine.Base
{
    /// <summary>
    /// How an element's own tint is combined with the tint it is drawn with.
    /// </summary>
    public enum TintMixMode
    {
        /// <summary>Channel by channel multiplication, alpha included.</summary>
        Smart,
        /// <summary>The colours are averaged and the alphas multiplied.</summary>
        TintAndRgba,
        /// <summary>The darker value of each colour channel, the alphas multiplied.</summary>
        Darken
    }
}
