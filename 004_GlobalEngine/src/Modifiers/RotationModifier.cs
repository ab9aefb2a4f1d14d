/*
 * Rotates a bounded target's box by a total number of degrees over the duration. It works relative
 * to the current rotation, so other rotation changes made meanwhile are kept.
 */
using System;

using Microsoft.Xna.Framework;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class RotationModifier : TimedModifierBase<IBounded>, IInterpolate {
        private readonly float totalRotationDegrees;
        private float prevAddedRotation;

        public RotationModifier(IBounded effectTarget, float totalRotationDegrees, TimeSpan duration)
            : base(effectTarget, duration) {
            this.totalRotationDegrees = totalRotationDegrees;
        }

        protected override void UpdateCustom() {
            // Takes back last frame's contribution before adding the new one. With 90 degrees
            // total, progress 0.5 adds 45; at 0.75 the 45 is removed and 67.5 added.
            EffectTargetTyped.BoundingBox.RotationDegrees -= prevAddedRotation;

            if (ElapsedTime < Duration) {
                var progressPercentage = (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);
                
                float currentAddedRotation;
                if (InterpolationFunction != null) {
                    currentAddedRotation = InterpolationFunction(0, totalRotationDegrees, progressPercentage);
                }
                else {
                    currentAddedRotation = MathHelper.Lerp(0, totalRotationDegrees, progressPercentage);
                }

                prevAddedRotation = currentAddedRotation;

                EffectTargetTyped.BoundingBox.RotationDegrees += currentAddedRotation;                
            }
            else {
                // The previous contribution was already removed above, so adding the full total
                // leaves exactly totalRotationDegrees applied by this modifier.
                EffectTargetTyped.BoundingBox.RotationDegrees += totalRotationDegrees;
                InvokeFinished();
            }
        }

        public Func<float, float, float, float> InterpolationFunction { get; set; }
    }
}
