/*
 * Blends a referenced Color from its starting value toward a final color over the duration, with
 * an optional remapping of progress, then sets the final color and finishes.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;

namespace GlobalEngine.Modifiers {
    public class ColorModifier : TimedModifierBase<Ref<Color>>{
        private Color _originalColor;
        private readonly Color _finalColor;
        private bool _initialValueSet;

        public Func<float, float, float, float> MagnitudeFunction { get; set; }

        public ColorModifier(Ref<Color> effectTarget, Color finalColor, TimeSpan duration)
            : base(effectTarget, duration) {
            _finalColor = finalColor;
        }

        protected override void UpdateCustom() {
            // The start color is read on the first update, not at construction, so changes made
            // before activation or a start delay are kept.
            if (!_initialValueSet) {
                _originalColor = EffectTargetTyped.Value;
                _initialValueSet = true;
            }

            if (ElapsedTime < Duration) {
                var progressPercentage = (float)(ElapsedTime.TotalMilliseconds / Duration.TotalMilliseconds);

                // The function receives (0, 1, progress) and its result replaces the linear
                // progress used by Color.Lerp.
                if (MagnitudeFunction != null)
                    progressPercentage = MagnitudeFunction(0, 1, progressPercentage);

                EffectTargetTyped.Value = Color.Lerp(_originalColor, _finalColor, progressPercentage);
            }
            else {
                // Writes the exact final color so the end value does not depend on the last
                // frame's progress.
                EffectTargetTyped.Value = _finalColor;

                InvokeFinished();
            }
        }
    }
}
