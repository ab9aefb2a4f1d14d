/*
 * Drives library play through the shared TestGame. Simulated touches, stepped a frame at a time,
 * drag a word's letters into order. A part-solved level is saved when the screen manager
 * deactivates and is read back by a new Play screen; locking its last words then ends the level
 * once. The hint store's layout is read through AppDriver lookups by member name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Device;
using FourWords.Tests.Engine;
using FourWords.Tests.Harness;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.HintStore;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace FourWords.Tests.Library
{
    [Collection("Game")]
    public class PlayTests
    {
        [Fact]
        public void AWordLocksWhenItsLettersAreDraggedIntoOrder()
        {
            Storage.Wipe();
            var engine = new TestWordEngine();
            // Target "sun", shown as "usn", placed at (100, 300), so the touches below fall on its
            // letters.
            var word = new Word("sun", "usn", engine.AssetManager, engine.SpriteBatch, engine.InputManager, 40);
            word.BoundingBox.TopLeft = new Vector2(100, 300);
            var locked = 0;
            var changed = 0;
            word.Locked += (s, e) => locked++;
            word.Changed += (s, e) => changed++;
            // Each frame updates the input manager before the word, so the word's HandleInput sees
            // that frame's touch state.
            Action<TimeSpan> frame = t => { engine.InputManager.Update(t); word.Update(t); word.HandleInput(); };
            var game = TestGame.Instance;

            // U is dragged one place right, past S.
            TouchScreen.Press(1, new Vector2(120, 320));
            game.Step(1, frame);
            // A single frame after the press is enough for the word to start swapping letters.
            Assert.True(word.IsSwappingLetters);
            TouchScreen.Move(1, new Vector2(140, 320));
            game.Step(1, frame);
            TouchScreen.Move(1, new Vector2(160, 320));
            game.Step(1, frame);
            TouchScreen.Release(1, new Vector2(160, 320));
            game.Step(2, frame);

            // Moving U past S turns "usn" into "sun", shown in upper case, and raises Changed once
            // and Locked once.
            Assert.Equal("SUN", word.ToString());
            Assert.Equal(1, changed);
            Assert.True(word.IsLocked);
            Assert.Equal(1, locked);
            // A word built already in order is locked from the start.
            Assert.True(new Word("sun", "sun", engine.AssetManager, engine.SpriteBatch, engine.InputManager).IsLocked);
        }

        [Fact]
        public void APartSolvedLevelIsSavedAndRestoredAndTheLastLockEndsIt()
        {
            Storage.Wipe();
            var engine = new TestWordEngine();
            var manager = engine.ScreenManager;
            var first = (TestWordEngine.PlayScreen)manager.ScreenFactory.GetScreen("Play");
            manager.AddScreen(first);
            // Sorting by the target word gives fixed indexes: BEACH 0, SAND 1, SUN 2, WAVE 3.
            var words = first.View.Words.OrderBy(w => w.OrderedWord).ToList();
            Assert.Equal(new[] { "BEACH", "SAND", "SUN", "WAVE" }, words.Select(w => w.OrderedWord));
            Assert.All(words, w => Assert.False(w.IsLocked));

            // A hint places BEACH's first letter, and the letter is then locked, so one letter of
            // that word is locked.
            words[0].SetCorrectLetterAtIndex(0);
            words[0].LockLetter(0);
            // With a letter twice, the hint takes the copy that is out of place.
            var repeated = new Word("aba", "aab", engine.AssetManager, engine.SpriteBatch, engine.InputManager);
            // For "aab" with target "aba", index 2 needs an A; taking the A at index 1, which
            // should be B, gives "ABA", while taking index 0 would give "BAA".
            Assert.True(repeated.SetCorrectLetterAtIndex(2));
            Assert.Equal("ABA", repeated.ToString());
            words[2].Lock();
            // A word's letters, then one mark per position: "L" where the letter is locked, "-"
            // where it isn't.
            Func<Word, string> state = w => w + ":" + string.Concat(Enumerable.Range(0, w.Length).Select(i => w.IsLetterLocked(i) ? "L" : "-"));
            var saved = words.Select(state).ToArray();
            // The new Play screen must match the state recorded here, so the deactivation is what
            // stores the level.
            manager.Deactivate();

            var second = (TestWordEngine.PlayScreen)manager.ScreenFactory.GetScreen("Play");
            var restored = second.View.Words.OrderBy(w => w.OrderedWord).ToList();
            Assert.Equal(saved, restored.Select(state));
            Assert.True(restored[0].IsLetterLocked(0));
            Assert.True(restored[2].IsLocked);
            // The restored level is still level 0 of the pack.
            Assert.Equal(0, second.Control.CurrentLevelIndex);

            // Locking the remaining words ends the level once: the pack moves on and the level
            // success screen opens.
            manager.AddScreen(second);
            var opened = 0;
            // Counts only success screens being added, to show the level ends exactly once.
            manager.StackChanged += (s, e) => { if (e.Added && e.Screen is TestWordEngine.SuccessScreen) opened++; };
            restored[0].Lock();
            restored[1].Lock();
            restored[3].Lock();
            // WAVE is locked a second time; the count still being 1 below shows a repeat lock
            // doesn't end the level again.
            restored[3].Lock();
            Assert.Equal(1, opened);
            Assert.Equal(1, engine.PackManager.CurrentLevelIndex);
            Assert.IsType<TestWordEngine.SuccessScreen>(manager.TopScreen);
        }

        [Fact]
        public void TheHintStoreLaysOutASinglePack()
        {
            var engine = new TestWordEngine();
            // The store view needs a host screen, so a PlayScreen is made with a null argument.
            var view = new HintStoreView(engine.AssetManager, engine.InputManager, new TestWordEngine.PlayScreen(engine, null));
            view.SetItems(new List<HintUnitData> { new HintUnitData("hints_small", 16, "$1.99") });
            // The names passed here must match the members of the view, its grid and its cells;
            // renaming one of them breaks this test.
            var cells = (IEnumerable)AppDriver.Get(AppDriver.Get(AppDriver.Get(view, "_statePresenting"), "_grid"), "_elements");
            var pack = cells.Cast<object>().Select(cell => AppDriver.Get(cell, "Element")).OfType<HintUnitView>().Single();
            // A resize of the row lays its icon out again.
            pack.BoundingBox.Size /= 2;
            var icon = ((IBounded)AppDriver.Get(pack, "_hintIcon")).BoundingBox.Size;
            // The icon must have a width, be no wider than a quarter of the row and no taller than
            // 90% of it.
            Assert.True(icon.X > 0 && icon.X <= pack.BoundingBox.Width / 4 && icon.Y <= pack.BoundingBox.Height * 0.9f);
        }
    }
}
