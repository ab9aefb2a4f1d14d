using System;

using Microsoft.Xna.Framework;

using GlobalEngine.Visual;

namespace GlobalEngine.ModifierUtils {
    /// <summary>
    /// Makes a target grow and shrink about its scale, endlessly: each period it swells by
    /// Amplitude and comes back to the scale it started with.
    /// </summary>
    public class PulsateModifier : ModifierBase {
        private readonly IVisualComponent _target;
        private TimeSpan _elapsed;
        private Vector2 _appliedDelta;

        public TimeSpan Period { get; set; }
        public float Amplitude { get; set; }

        public PulsateModifier(IVisualComponent target) {
            _target = target;
            Period = TimeSpan.FromSeconds(1.2);
            Amplitude = 0.08f;
        }

        public override object EffectTarget {
            get { return _target; }
        }

        public override void Update(TimeSpan elapsedGameTime) {
            _elapsed += elapsedGameTime;
            var phase = (_elapsed.TotalMilliseconds % Period.TotalMilliseconds) / Period.TotalMilliseconds;
            var delta = new Vector2(Amplitude * (float)Math.Sin(phase * Math.PI));

            // Only the change since last frame is applied, so other changes to Scale remain.
            _target.Scale += delta - _appliedDelta;
            _appliedDelta = delta;
        }
    }
}
