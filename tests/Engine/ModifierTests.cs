/*
 * Runs the engine's modifiers through a ModifiersManager with fixed time steps and checks their
 * midway and final values. Each value modifier reads and writes its target through a Ref built
 * from getter and setter lambdas over a local, so the test sees every change directly.
 * RunUntilDone feeds 16 ms frames while effects remain, and stops after 1000 frames so a modifier
 * that never ends cannot hang the test.
 */
using System;
using FourWords.Tests.Harness;
using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;
using GlobalEngine.Modifiers;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWords.Tests.Engine
{
    [Collection("Game")]
    public class ModifierTests
    {
        private static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);

        private static int RunUntilDone(ModifiersManager manager)
        {
            var frames = 0;
            while (manager.EffectsCount > 0 && frames < 1000)
            {
                manager.Update(Frame);
                frames++;
            }
            return frames;
        }

        [Fact]
        public void EachModifierReachesItsTargetOverTimeAndFinishes()
        {
            var manager = new ModifiersManager();
            var allFinished = 0;
            manager.AllEffectsFinished += (s, e) => allFinished++;

            var color = Color.Black;
            var number = 0;
            var numberF = 1f;
            var sized = new BoundingBox(0, 0, 10, 10);
            var moved = new BoundingBox(0, 0, 10, 10);
            var rotated = new BoundingBox(0, 0, 10, 10);
            var shaken = new BoundingBox(50, 50, 10, 10);
            var stilled = new BoundingBox(50, 50, 10, 10);
            var texture = new Texture(new Texture2D(TestGame.Instance.GraphicsDevice, 1, 1), TestGame.Instance.SpriteBatch);
            var colorModifier = new ColorModifier(new Ref<Color>(() => color, c => color = c), Color.White, TimeSpan.FromMilliseconds(200));
            var numericModifier = new NumericModifier(new Ref<int>(() => number, n => number = n), 100, TimeSpan.FromMilliseconds(200));

            manager.AddComEffects(colorModifier, numericModifier,
                new NumericModifierF(new Ref<float>(() => numberF, n => numberF = n), 3f, TimeSpan.FromMilliseconds(200)) { InterpolationFunction = GlobalEngine.Helpers.MathHelper.XSquareRootCurve },
                new SizeModifier(sized, new Vector2(30, 20), TimeSpan.FromMilliseconds(200)),
                new TranslationModifier(moved, new Vector2(40, -10), TimeSpan.FromMilliseconds(200)),
                new RotationModifier(rotated, 90, TimeSpan.FromMilliseconds(200)),
                new VibrationModifier(shaken, new Vector2(3), TimeSpan.FromMilliseconds(200)),
                // Shakes for the first half only.
                new VibrationModifier(stilled, new Vector2(3), TimeSpan.FromMilliseconds(200)) { InterpolationFunction = (from, to, t) => t < 0.5f ? to : from },
                new ScaleModifier(new Vector2(0.5f), TimeSpan.FromMilliseconds(200), texture));

            // After 116 ms of 200, the effects are 58% of the way through. The integer going from
            // 0 to 100 and the colour's red going from 0 to 255 are checked in loose ranges around
            // that point.
            manager.Update(TimeSpan.FromMilliseconds(100));
            manager.Update(TimeSpan.FromMilliseconds(16));
            Assert.InRange(number, 40, 60);
            Assert.InRange(color.R, 100, 155);
            Assert.NotEqual(new Vector2(50, 50), shaken.TopLeft);
            // At 58%, the custom curve returns its starting value. So the stilled box sits at (50,
            // 50) with its origin untouched, while the other box shakes.
            Assert.Equal(new Vector2(50, 50), stilled.TopLeft);
            Assert.Equal(Vector2.Zero, stilled.OriginNormalized);

            RunUntilDone(manager);

            // Once all effects are done, each target sits exactly on its end value and every
            // shaken box is back where it began. The 0.5 scale change leaves the texture at 1.5.
            Assert.Equal(Color.White, color);
            Assert.Equal(100, number);
            Assert.Equal(3f, numberF);
            Assert.Equal(new Vector2(30, 20), sized.Size);
            Assert.Equal(new Vector2(40, -10), moved.TopLeft);
            Assert.Equal(90, rotated.RotationDegrees, 3);
            Assert.Equal(new Vector2(50, 50), shaken.TopLeft);
            Assert.Equal(new Vector2(50, 50), stilled.TopLeft);
            Assert.Equal(new Vector2(1.5f), texture.Scale);
            Assert.True(colorModifier.IsFinished && numericModifier.IsFinished);
            // AllEffectsFinished fires once, when the last effect ends.
            Assert.Equal(1, allFinished);
        }

        [Fact]
        public void DelayedEffectWaitsAndPulsateSwellsAndComesBack()
        {
            var manager = new ModifiersManager();
            var texture = new Texture(new Texture2D(TestGame.Instance.GraphicsDevice, 1, 1), TestGame.Instance.SpriteBatch);
            var pulse = new PulsateModifier(texture) { Period = TimeSpan.FromMilliseconds(400), Amplitude = 0.2f };
            var value = 0;
            // The 32 ms numeric effect starts only after a 100 ms delay, so after 50 ms it has not
            // moved.
            manager.AddComEffect(new NumericModifier(new Ref<int>(() => value, n => value = n), 10, TimeSpan.FromMilliseconds(32)), TimeSpan.FromMilliseconds(100));
            manager.AddComEffect(pulse);
            Assert.True(manager.CointainsEffectTarget(texture));

            manager.Update(TimeSpan.FromMilliseconds(50));
            Assert.Equal(0, value);
            manager.Update(TimeSpan.FromMilliseconds(150));
            // At 200 ms, half of the 400 ms period, the pulse has swelled past 1.15. At 400 ms, a
            // full period, it is back to 1.
            Assert.True(texture.Scale.X > 1.15f);
            for (var i = 0; i < 4; i++) manager.Update(TimeSpan.FromMilliseconds(50));
            Assert.Equal(10, value);
            Assert.Equal(1f, texture.Scale.X, 3);
            // The pulse is still running after a full period, and removing it leaves the manager
            // with no effects.
            Assert.False(pulse.IsFinished);

            manager.RemoveComEffects(pulse);
            Assert.Equal(0, manager.EffectsCount);
        }
    }
}
