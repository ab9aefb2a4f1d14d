/*
 * Changes a bounded target's box size from its size at construction to a target size over the
 * duration, interpolating each axis separately, then sets the exact target size.
 */
using System;

using Microsoft.Xna.Framework;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class SizeModifier : TimedModifierBase<IBounded>, IInterpolate {
        private Vector2 targetSize;
        private Vector2 originalSize;

        public Func<float, float, float, float> InterpolationFunction { get; set; }

        public SizeModifier(IBounded effectTarget, Vector2 targetSize, TimeSpan duration)
            : base(effectTarget, duration) {
            this.targetSize = targetSize;
            // The start size is captured at construction, not at the first update.
            originalSize = EffectTargetTyped.BoundingBox.Size;
        }

        protected override void UpdateCustom() {
            if (ElapsedTime < Duration) {
                var progressPercentage = (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);

                float x, y;
                if (InterpolationFunction != null) {
                    x = InterpolationFunction(originalSize.X, targetSize.X, progressPercentage);
                    y = InterpolationFunction(originalSize.Y, targetSize.Y, progressPercentage);
                } else {
                    x = MathHelper.Lerp(originalSize.X, targetSize.X, progressPercentage);
                    y = MathHelper.Lerp(originalSize.Y, targetSize.Y, progressPercentage);
                }

                // The size is assigned absolutely each frame, so other size changes during the
                // effect are overwritten.
                EffectTargetTyped.BoundingBox.Size = new Vector2(x, y);
            }
            else {
                // Writes the exact target size regardless of the last frame's interpolated value.
                EffectTargetTyped.BoundingBox.Size = targetSize;
                InvokeFinished();
            }
        }
    }
}
