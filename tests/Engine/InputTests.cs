using System;
using System.Collections.Generic;
using Device;
using FourWords.Tests.Harness;
using GlobalEngine.Base;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;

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

            Assert.Equal(new[] { "Pressed", "Clicked {X:120 Y:130}", "Released" }, events);
            Assert.False(detector.IsPressed);
        }
    }
}
