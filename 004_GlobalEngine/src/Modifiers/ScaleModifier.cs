/*
 * Adds a scale delta to every target over the duration. It applies only the growth since the last
 * frame, so other changes to Scale meanwhile stay intact, and it settles the remainder at the end.
 */
using System;

using Microsoft.Xna.Framework;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class ScaleModifier : TimedModifierBase<IScale[]> , IInterpolate {
        private readonly Vector2 deltaTotal;
        private Vector2 deltaCurrent;

        public Func<float, float, float, float> InterpolationFunction { get; set; }

        public ScaleModifier(Vector2 deltaScale, TimeSpan duration, params IScale[] targets)
            : base(targets, duration) {
            deltaTotal = deltaScale;
        }

        protected override void UpdateCustom() {
            if (ElapsedTime < Duration) {
                
                Vector2 deltaCurrentTemp;
                
                if (InterpolationFunction != null) {
                    // Uses ProgressNormalized, the tick ratio from the base class, rather than a
                    // millisecond ratio.
                    deltaCurrentTemp = new Vector2(InterpolationFunction(0, deltaTotal.X, ProgressNormalized), 
                                                InterpolationFunction(0, deltaTotal.Y, ProgressNormalized));
                }
                else {
                    deltaCurrentTemp = new Vector2(MathHelper.Lerp(0, deltaTotal.X, ProgressNormalized),
                                                MathHelper.Lerp(0, deltaTotal.Y, ProgressNormalized));
                }

                foreach (IScale target in EffectTargetTyped) {
                    // Only the difference from the last applied delta is added. With a total of
                    // (1, 1), progress 0.3 then 0.6 adds 0.3 and then another 0.3.
                    target.Scale += deltaCurrentTemp - deltaCurrent;
                }

                deltaCurrent = deltaCurrentTemp;
            }
            else {
                foreach (IScale target in EffectTargetTyped) {
                    // Adds whatever part of the total is still missing, then rounds each component
                    // to three decimals to drop accumulated float error.
                    Vector2 balancedScale = target.Scale + (deltaTotal - deltaCurrent);
                    balancedScale = new Vector2((float)Math.Round(balancedScale.X, 3), (float)Math.Round(balancedScale.Y, 3));
                    target.Scale = balancedScale;
                }
                InvokeFinished();
            }
        }
    }
}
