/*
 * Schedules and drives a set of modifiers, each either active or waiting out a start delay. Update
 * counts down the waiting ones, moves those whose delay has run out into the active list, then
 * updates every active modifier. Activation subscribes the manager to the modifier's Finished
 * event. A finishing modifier therefore removes itself through RemoveComEffect, which raises
 * AllEffectsFinished once nothing active or waiting is left.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GlobalEngine.Base;
using GlobalEngine.Modifiers;

namespace GlobalEngine.ModifierUtils {
    public class ModifiersManager {
        private readonly List<ModifierBase> _activeMods = new List<ModifierBase>();
        private readonly List<InactiveModifier> _modsToActivate = new List<InactiveModifier>();

        /// <summary>
        /// Invoke-uje se kada posle uklanjanja efekta ne ostane nijedan aktivan ni planiran efekat.
        /// </summary>
        public event EventHandler AllEffectsFinished;

        public void Update(TimeSpan elapsedGameTime) {
            // Iterates a snapshot because entries are removed from _modsToActivate inside the
            // loop.
            var modsToActivateCopy = new List<InactiveModifier>(_modsToActivate);

            foreach (InactiveModifier modToActivate in modsToActivateCopy) {
                modToActivate.Update(elapsedGameTime);

                // A modifier activated here is also updated in this same call, because the active
                // snapshot is taken below. Example: a 50 ms delay with 20 ms frames leaves -10 ms
                // on the third call, so it activates and receives a full 20 ms update then.
                if (modToActivate.ReadyForActivation) {
                    _modsToActivate.Remove(modToActivate);

                    ActivateEffect(modToActivate.Modifier);
                }
            }

            // A snapshot is needed because a modifier that finishes during its Update triggers
            // RemoveComEffect through Finished, which removes it from _activeMods mid-loop.
            var modifiersCopy = new List<ModifierBase>(_activeMods);

            foreach (var mod in modifiersCopy) {
                mod.Update(elapsedGameTime);
            }
        }

        public void AddComEffects(params ModifierBase[] modifiersToAdd) {
            foreach (var mod in modifiersToAdd) {
                AddComEffect(mod, TimeSpan.Zero);
            }
        }

        public void AddComEffect(ModifierBase modifier) {
            AddComEffect(modifier, TimeSpan.Zero);
        }

        /// <summary>
        /// A zero or negative delay activates at once; a positive one is queued and first counted
        /// down on the next Update.
        /// </summary>
        public void AddComEffect(ModifierBase modifier, TimeSpan startDelay) {
            if (startDelay <= TimeSpan.Zero) {
                ActivateEffect(modifier);
            } else {
                _modsToActivate.Add(new InactiveModifier(modifier, startDelay));
            }
        }

        public void RemoveComEffects(params ModifierBase[] modifiersToRemove) {
            foreach (var mod in modifiersToRemove) {
                RemoveComEffect(mod, null);
            }
        }

        /// <summary>
        /// Has the EventHandler signature so it can be attached to Finished; a sender that is not a
        /// ModifierBase is ignored. The waiting queue is searched only when the modifier was not
        /// active, and then every queued entry for it is dropped.
        /// </summary>
        public void RemoveComEffect(object sender, EventArgs eventArgs) {
            var com = sender as ModifierBase;
            if (com == null)
                return;

            if (!_activeMods.Remove(com)) {
                var modsToActivateCopy = new List<InactiveModifier>(_modsToActivate);
                foreach (var mod in modsToActivateCopy) {
                    if (mod.Modifier == com) {
                        _modsToActivate.Remove(mod);
                    }
                }
            }
            // Detaching also runs for a modifier that was only queued and never subscribed, which
            // C# treats as a no-op.
            com.Finished -= RemoveComEffect;

            // Fires whenever the count is zero after the call, even when this manager never held
            // the modifier.
            if (EffectsCount == 0 && AllEffectsFinished != null) {
                AllEffectsFinished(this, null);
            }
        }

        /// <summary>
        /// Removing the active modifiers one by one can raise AllEffectsFinished only if nothing is
        /// queued; clearing the queue afterwards raises no event.
        /// </summary>
        public void Clear() {
            RemoveComEffects(_activeMods.ToArray());
            _modsToActivate.Clear();
        }

        /* aktivne + onaj koji samo čekaju */
        public int EffectsCount {
            get { return _activeMods.Count + _modsToActivate.Count; }
        }

        /// <summary>
        /// Compares with ==, which on object operands is reference identity, across both active and
        /// waiting modifiers.
        /// </summary>
        public bool CointainsEffectTarget(object effectTarget) {
            foreach (ModifierBase mod in _activeMods) {
                if (mod.EffectTarget == effectTarget) {
                    return true;
                }
            }
            foreach (InactiveModifier mod in _modsToActivate) {
                if (mod.Modifier.EffectTarget == effectTarget) {
                    return true;
                }
            }
            return false;
        }

        private void ActivateEffect(ModifierBase modifier) {
            // Subscribing lets the modifier's own InvokeFinished take it out of the active list.
            modifier.Finished += RemoveComEffect;
            _activeMods.Add(modifier);
        }

        /// <summary>
        /// Pairs a modifier with its remaining start delay; Update subtracts frame time, and the
        /// delay counts as over once it reaches zero or below.
        /// </summary>
        private class InactiveModifier {
            private readonly ModifierBase _modifier;
            private TimeSpan _remainingTime;
            public ModifierBase Modifier {
                get { return _modifier; }
            }

            public InactiveModifier(ModifierBase modifier, TimeSpan remainingTime) {
                _modifier = modifier;
                _remainingTime = remainingTime;
            }

            public void Update(TimeSpan elapsedGameTime) {
                _remainingTime -= elapsedGameTime;
            }

            public bool ReadyForActivation {
                get { return _remainingTime <= TimeSpan.Zero; }
            }

            public TimeSpan RemainingTime {
                get { return _remainingTime; }
            }
        }
    }
}
