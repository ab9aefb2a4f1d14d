/*
 * Feeds touches through the test touch screen and steps the shared test game, so an InputManager
 * and the detectors or buttons see them frame by frame. Each frame delegate updates the input
 * manager before asking the element to handle input, so the element reads that frame's touches.
 * The shared Tap helper presses with touch id 9, runs one frame, releases, then runs two more
 * frames. LayoutTests and RuntimeTests reuse it.
 */
using System;
using System.Collections.Generic;
using Device;
using FourWords.Tests.Harness;
using GlobalEngine.Base;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWords.Tests.Engine
{
    [Collection("Game")]
    public class InputTests
    {
        [Fact]
        public void InputDetectorTurnsATapIntoPressedClickedReleased()
        {
            var game = TestGame.Instance;
            var input = new InputManager();
            var detector = new InputDetector(new BoundingBox(100, 100, 50, 50), input);
            var events = new List<string>();
            detector.Pressed += (s, e) => events.Add("Pressed");
            detector.Clicked += (s, e) => events.Add("Clicked " + e.Location.Position);
            detector.Released += (s, e) => events.Add("Released");

            TouchScreen.Press(1, new Vector2(120, 130));
            game.Step(1, t => { input.Update(t); detector.HandleInput(); });
            Assert.True(detector.IsPressed);
            TouchScreen.Release(1, new Vector2(120, 130));
            game.Step(2, t => { input.Update(t); detector.HandleInput(); });

            // A tap at (120, 130), inside the 100..150 square, gives one event of each kind, in
            // the order pressed, clicked, released.
            Assert.Equal(new[] { "Pressed", "Clicked {X:120 Y:130}", "Released" }, events);
            Assert.False(detector.IsPressed);
        }
    
        [Fact]
        public void InputDetectorReportsDragsAndNoClickWhenLiftedOutside()
        {
            var game = TestGame.Instance;
            // The drag deltas checked below come from free-drag gestures, which are enabled here.
            TouchPanel.EnabledGestures = GestureType.FreeDrag;
            var input = new InputManager();
            var detector = new InputDetector(new BoundingBox(100, 100, 50, 50), input);
            var drags = new List<Vector2>();
            var clicks = 0;
            var releases = 0;
            detector.Dragged += (s, e) => drags.Add(e.Gesture.Delta);
            detector.Clicked += (s, e) => clicks++;
            detector.Released += (s, e) => releases++;
            Action<TimeSpan> frame = t => { input.Update(t); detector.HandleInput(); };

            TouchScreen.Press(2, new Vector2(110, 110));
            game.Step(1, frame);
            TouchScreen.Move(2, new Vector2(130, 112));
            game.Step(1, frame);
            TouchScreen.Move(2, new Vector2(300, 112));
            game.Step(1, frame);
            // Moving to x 300 leaves the 100..150 box, so the detector lets go before the finger
            // lifts. Lifting outside then gives no click and two Released events in all.
            Assert.False(detector.IsPressed);
            TouchScreen.Release(2, new Vector2(300, 112));
            game.Step(2, frame);

            Assert.NotEmpty(drags);
            Assert.True(drags[0].X > 0);
            Assert.Equal(0, clicks);
            Assert.Equal(2, releases);

            // A disabled detector ignores touches.
            detector.IsEnabled = false;
            TouchScreen.Press(3, new Vector2(120, 120));
            TouchScreen.Release(3, new Vector2(120, 120));
            game.Step(2, frame);
            Assert.Equal(0, clicks);
        }

        [Fact]
        public void ButtonsAreClickedAndToggledByTaps()
        {
            var game = TestGame.Instance;
            var input = new InputManager();
            var pixel = new Texture2D(game.GraphicsDevice, 1, 1);
            var button = new BasicButton(input, new Texture(pixel, game.SpriteBatch));
            button.BoundingBox.Rectangle = new RectangleF(0, 0, 100, 40);
            var toggle = new ToggleButton(new RectangleF(0, 200, 200, 40), new Texture(pixel, game.SpriteBatch),
                new Texture(pixel, game.SpriteBatch), new Texture(pixel, game.SpriteBatch), TestFont.Create(game.GraphicsDevice), game.SpriteBatch, input);
            var clicked = new List<object>();
            var toggled = 0;
            button.InputDetector.Clicked += (s, e) => clicked.Add(s);
            toggle.Toggled += (s, e) => toggled++;
            Action<TimeSpan> frame = t => { input.Update(t); button.HandleInput(); toggle.HandleInput(); };

            Tap(game, frame, new Vector2(50, 20));
            Tap(game, frame, new Vector2(50, 220));
            // The first tap at (50, 20) falls inside the button at 0..100 by 0..40, and the second
            // falls inside the toggle at y 200..240. The toggle flips on each tap, so Toggled
            // fires twice.
            Assert.Equal(new object[] { button }, clicked);
            Assert.True(toggle.IsToggled);
            Tap(game, frame, new Vector2(50, 220));
            Assert.False(toggle.IsToggled);
            Assert.Equal(2, toggled);

            // A hidden button takes no taps.
            button.IsVisible = false;
            Tap(game, frame, new Vector2(50, 20));
            Assert.Single(clicked);
        }

        internal static void Tap(TestGame game, Action<TimeSpan> frame, Vector2 position)
        {
            TouchScreen.Press(9, position);
            game.Step(1, frame);
            TouchScreen.Release(9, position);
            game.Step(2, frame);
        }
    }
}
