/*
 * Shakes every box in a target list around its rest position until the duration ends. Each update
 * first takes back the last offset with the origin set to the box center, then, if still
 * vibrating, applies a new offset and restores each box's original origin. An optional function
 * can scale the amplitude over time; when it yields zero or less, the boxes rest unshaken while
 * time keeps running. The modifier finishes only after the duration has passed.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class VibrationModifier : TimedModifierBase<List<IBounded>>, IInterpolate{
        private Vector2 prevAppliedOffset;
        private Vector2 vibrateMaxDistance;

        public bool RandomVibration { get; set; }

        public VibrationModifier(IBounded effectTarget, Vector2 vibrateMaxDistance, TimeSpan vibrationDuration)
            : this(new List<IBounded>(){effectTarget}, vibrateMaxDistance, vibrationDuration){
        }

        public VibrationModifier(List<IBounded> effectTarget, Vector2 vibrateMaxDistance, TimeSpan vibrationDuration)
            : base(effectTarget, vibrationDuration) {

            this.vibrateMaxDistance = vibrateMaxDistance;
            RandomVibration = true;
        }

        protected override void UpdateCustom() {
            // Origins are saved in list order and the center is used as origin while offsetting,
            // so Center moves the box the same way whatever its origin was.
            var oldTargetOrigins = new List<Vector2>();
            foreach (IBounded target in EffectTargetTyped) {
                oldTargetOrigins.Add(target.BoundingBox.OriginNormalized);
                target.BoundingBox.OriginNormalized = new Vector2(0.5f);
                target.BoundingBox.Center -= prevAppliedOffset;
            }

            // The function gets (0, 1, progress) and its result scales the amplitude; without one
            // the full distance is used.
            float extraFactor = 1;
            if (InterpolationFunction != null)
                extraFactor = InterpolationFunction(0, 1, (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds));

            // A factor of zero or less skips the shake branch but does not finish the modifier
            // until time runs out.
            if (ElapsedTime < Duration && extraFactor > 0) {
                Vector2 newOffset;

                float x;
                float y;

                // Each axis is plus or minus the scaled maximum distance, giving four possible
                // offsets. The loop redraws until the offset differs from the previous one, so
                // consecutive frames always move.
                if (RandomVibration) {
                    do {
                        x = (RandomNumGen.Instance.Next(0, 2) == 0 ? 1 : -1) * extraFactor;
                        y = (RandomNumGen.Instance.Next(0, 2) == 0 ? 1 : -1) * extraFactor;

                        newOffset = new Vector2(x * vibrateMaxDistance.X, y * vibrateMaxDistance.Y);
                    }
                    while (newOffset == prevAppliedOffset);
                }
                else {
                    // Alternates between +vibrateMaxDistance and its negation; this branch does
                    // not use extraFactor.
                    if (prevAppliedOffset == Vector2.Zero) {
                        newOffset = vibrateMaxDistance;
                    }
                    else {
                        newOffset = (-1) * prevAppliedOffset;
                    }
                }

                prevAppliedOffset = newOffset;

                foreach (IBounded target in EffectTargetTyped) {
                    target.BoundingBox.Center += newOffset;
                    // Restores origins in the same order they were saved, which relies on the list
                    // keeping its order during the update.
                    target.BoundingBox.OriginNormalized = oldTargetOrigins[0];
                    oldTargetOrigins.RemoveAt(0);
                }
            }
            else {
                // The offset was already taken back above; only the origins are restored.
                prevAppliedOffset = Vector2.Zero;
                // Origins are restored here too, since they were set to the center at the start of
                // every update.
                foreach (IBounded target in EffectTargetTyped) {
                    target.BoundingBox.OriginNormalized = oldTargetOrigins[0];
                    oldTargetOrigins.RemoveAt(0);
                }

                if (ElapsedTime >= Duration)
                    InvokeFinished();
            }
        }

        public Func<float, float, float, float> InterpolationFunction { get; set; }
    }
}
