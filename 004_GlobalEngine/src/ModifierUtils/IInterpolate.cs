using System;

namespace GlobalEngine.ModifierUtils {
    /// <summary>
    /// A modifier whose progress can follow a custom curve: the function gets the start value,
    /// the end value and the progress (0 to 1), and returns the value itself.
    /// </summary>
    public interface IInterpolate {
        Func<float, float, float, float> InterpolationFunction { get; set; }
    }
}
