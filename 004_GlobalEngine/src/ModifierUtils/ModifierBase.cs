/*
 * Base for effects that a manager drives through Update; a subclass calls InvokeFinished, which
 * marks the effect finished and raises Finished with null event data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.Base;

namespace GlobalEngine.ModifierUtils {
    public abstract class ModifierBase {
        public bool IsFinished { get; private set; }

        public abstract object EffectTarget { get; }
        public abstract void Update(TimeSpan elapsedGameTime);
        public event EventHandler Finished;

        /// <summary>
        /// IsFinished is set before the handlers run, so a handler already sees the modifier as
        /// finished.
        /// </summary>
        protected void InvokeFinished() {
            IsFinished = true;
            if (Finished != null)
                Finished(this, null);
        }
    }
}
