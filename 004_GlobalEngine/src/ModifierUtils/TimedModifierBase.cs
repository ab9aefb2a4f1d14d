/*
 * Adds a typed target and a fixed duration to ModifierBase, and tracks elapsed time that
 * subclasses turn into progress in their UpdateCustom step.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.Base;

namespace GlobalEngine.ModifierUtils {
    public abstract class TimedModifierBase<T> : ModifierBase {
        protected TimedModifierBase(T effectTarget, TimeSpan duration) {
            Duration = duration;
            EffectTargetTyped = effectTarget;
        }

        public TimeSpan Duration { get; private set; }
        public TimeSpan ElapsedTime { get; private set; }

        /// <summary>
        /// Elapsed over duration in ticks, e.g. 250 ms of a 1 s duration gives 0.25.
        /// </summary>
        public float ProgressNormalized {
            get { return (float)ElapsedTime.Ticks / Duration.Ticks; }
        }

        public T EffectTargetTyped { get; private set; }
        public override object EffectTarget {
            get { return EffectTargetTyped; }
        }

        public override void Update(TimeSpan elapsedGameTime) {
            if (IsFinished)
                return;

            // UpdateCustom sees the time before this frame is added, so the first call sees zero
            // and finishing happens on the call after elapsed reaches Duration.
            UpdateCustom();

            ElapsedTime += elapsedGameTime;
        }

        protected abstract void UpdateCustom();
    }
}
