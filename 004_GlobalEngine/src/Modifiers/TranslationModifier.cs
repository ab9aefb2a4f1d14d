/*
 * Moves every box in a target list by a total offset over the duration. Each frame it adds only
 * the part of the interpolated offset not yet applied, so other movement of the targets is
 * preserved, and it adds the remainder at the end.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.ModifierUtils;
using GlobalEngine.Base;

namespace GlobalEngine.Modifiers {
    public class TranslationModifier : TimedModifierBase<List<IBounded>>, IInterpolate {
        private Vector2 _deltaTranslation;
        private Vector2 _prevAddedTranslation;

        /// <summary>
        /// Wraps a single target in a new one-element list.
        /// </summary>
        public TranslationModifier(IBounded effectTarget, Vector2 deltaTranslation, TimeSpan duration) 
            : this(new List<IBounded> { effectTarget }, deltaTranslation, duration) {
        }

        /// <summary>
        /// The given list itself becomes the target, so later changes to that list change which
        /// boxes move.
        /// </summary>
        public TranslationModifier(List<IBounded> effectTarget, Vector2 deltaTranslation, TimeSpan duration) 
            : base(effectTarget, duration) {

            _deltaTranslation = deltaTranslation;
        }

        protected override void UpdateCustom() {
            if (ElapsedTime < Duration) {
                var timeProgressNormalized = (float) (ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);

                Vector2 tempAddedTrans;

                if (InterpolationFunction != null) {
                    tempAddedTrans = new Vector2(InterpolationFunction(0, _deltaTranslation.X, timeProgressNormalized), 
                                                InterpolationFunction(0, _deltaTranslation.Y, timeProgressNormalized));
                } else {  //za svaki slucaj
                    tempAddedTrans = new Vector2(MathHelper.Lerp(0, _deltaTranslation.X, timeProgressNormalized),
                                                MathHelper.Lerp(0, _deltaTranslation.Y, timeProgressNormalized));
                }

                // The increment is the interpolated offset minus what was already applied. For
                // (100, 0), progress 0.2 then 0.5 moves by 20 and then by 30.
                var newTranslation = tempAddedTrans - _prevAddedTranslation;
                foreach (IBounded target in EffectTargetTyped) {
                    target.BoundingBox.TopLeft += newTranslation;
                }

                // Keeps the running total so the final step knows how much of the offset is still
                // missing.
                _prevAddedTranslation += newTranslation;
            } else {
                foreach (IBounded target in EffectTargetTyped) {
                    // Adds the missing part, e.g. 100 minus 50 already applied moves by the last
                    // 50, so the total applied equals _deltaTranslation.
                    target.BoundingBox.TopLeft += _deltaTranslation - _prevAddedTranslation;
                }
                
                InvokeFinished();
            }
        }

        public Func<float, float, float, float> InterpolationFunction { get; set; }
    }
}
