/*
 * Moves a referenced integer linearly from its value at construction toward a target over the
 * duration, then sets the exact target and finishes.
 */
using System;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class NumericModifier : TimedModifierBase<Ref<int>>{
        private readonly int targetValue;
        private int originalValue;

        private long gapToTraverse;

        public NumericModifier(Ref<int> effectTarget, int targetValue, TimeSpan duration)
            : base(effectTarget, duration) {
            this.targetValue = targetValue;

            originalValue = EffectTargetTyped.Value;
            // The gap is kept as long so a difference such as int.MaxValue minus a negative start
            // does not overflow int.
            gapToTraverse = (long)targetValue - originalValue;
        }

        protected override void UpdateCustom() {
            if (ElapsedTime < Duration) {
                var progressPercentage = (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);

                // The result is truncated toward zero: start 0, target 10 and progress 0.25 give
                // 2.5, stored as 2.
                EffectTargetTyped.Value = (int)(originalValue + progressPercentage * gapToTraverse);
            }
            else {
                EffectTargetTyped.Value = targetValue;
                InvokeFinished();
            }
        }
    }
}
