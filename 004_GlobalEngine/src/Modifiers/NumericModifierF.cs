/*
 * Moves a referenced float from its value at construction toward a target over the duration, by
 * default with MathHelper.Lerp, then sets the exact target and finishes.
 */
using System;

using Microsoft.Xna.Framework;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class NumericModifierF : TimedModifierBase<Ref<float>>, IInterpolate {
        private readonly float targetValue;
        private float originalValue;

        public NumericModifierF(Ref<float> effectTarget, float targetValue, TimeSpan duration)
            : base(effectTarget, duration) {
            this.targetValue = targetValue;
            // The start value is captured at construction, so changes to the target before the
            // first update are overwritten.
            originalValue = EffectTargetTyped.Value;
        }

        protected override void UpdateCustom() {
            if (ElapsedTime < Duration) {
                var progressPercentage = (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);

                // The function gets (start, target, progress) and its result is written to the
                // target unchanged.
                if (InterpolationFunction != null)
                    EffectTargetTyped.Value = InterpolationFunction(originalValue, targetValue, progressPercentage);
                else
                    EffectTargetTyped.Value = MathHelper.Lerp(originalValue, targetValue, progressPercentage);
            }
            else {
                EffectTargetTyped.Value = targetValue;
                InvokeFinished();
            }
        }

        public Func<float, float, float, float> InterpolationFunction { get; set; }
    }
}
