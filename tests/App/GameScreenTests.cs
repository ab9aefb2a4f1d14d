/*
 * Drives the game screen through whole runs of the app: the tutorial on a first play, dragging
 * letters until words lock, hints with their confirmation box, and the level success screen. The
 * static helpers are shared with the other test classes. Each test seeds storage with Returning or
 * Storage.Wipe, then hands a coroutine to AppDriver.Play. The coroutine yields taps, drags, waits
 * for a top screen and nested coroutines such as Solve inside SolveLevel. It fills lists that are
 * asserted after the window closes. Private fields of screens and views are read by name through
 * AppDriver.Get.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using FourWords.Tests.Harness;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.AdUtils;
using GlobalEngine.Base;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Xunit;

namespace FourWords.Tests.App
{
    [Collection("Game")]
    public class GameScreenTests
    {
        /// <summary>
        /// Saved data as after earlier plays: past the first launch, the tutorial seen, the given
        /// hints and the next level to play.
        /// </summary>
        internal static void Returning(int hints, int levelsCompleted)
        {
            // Clears all saved data first, so the three values below are the only saved state the
            // game starts from.
            Storage.Wipe();
            new SettingsStorage().ShowTutorial = false;
            // After the wipe the game sees exactly this many hints; Returning(2, 0) makes the hint
            // test start at 2.
            new HintManager().AddHints(hints);
            // The number of levels done decides the level that OpenGame lands on: with 1, the
            // success screen offers Level 3 and the next game is level 3.
            new JsonVarStorage("LevelProgress").Save("LevelsCompleted", levelsCompleted);
        }

        internal static GameView View(AppDriver app)
        {
            // Reads the private _gameView of the top screen, so this only works while GameScreen
            // is on top.
            return (GameView)AppDriver.Get(app.Top, "_gameView");
        }

        internal static List<Word> Words(AppDriver app)
        {
            return View(app).Words.ToList();
        }

        internal static IEnumerable OpenGame(AppDriver app)
        {
            yield return app.OnTop("MainScreen");
            // On the main screen this tap opens the game, or the tutorial first when ShowTutorial
            // is still set.
            yield return app.Tap(240, 400);
            yield return app.OnTop("GameScreen");
        }

        /// <summary>
        /// Drags letters along the word, one into its place at a time, until it locks.
        /// </summary>
        internal static IEnumerable Solve(AppDriver app, Word word)
        {
            // Walks the places left to right and stops as soon as the word locks, so a locked word
            // is never dragged again.
            for (var i = 0; i < word.Length && !word.IsLocked; i++)
            {
                // Places that already hold their right letter, or that a hint has locked, are left
                // alone.
                if (word[i] == word.OrderedWord[i] || word.IsLetterLocked(i)) continue;
                // Finds the first later, unlocked letter that belongs at place i. Example: for a
                // word showing TAC that should read CAT, place 0 needs C, so k is 2 and letter 2
                // is dragged onto place 0. First throws if no such letter is found, which ends the
                // run with an error.
                var j = Enumerable.Range(i + 1, word.Length - i - 1).First(k => !word.IsLetterLocked(k) && word[k] == word.OrderedWord[i]);
                // word[i] is read again on every pass, so each comparison sees the result of the
                // previous drag.
                var letters = (IList)AppDriver.Get(word, "_letters");
                // The drag goes from the centre of the letter item that is moving to the centre of
                // the item at the target place.
                yield return app.Drag(((IBounded)letters[j]).BoundingBox.Center, ((IBounded)letters[i]).BoundingBox.Center);
            }
        }

        internal static IEnumerable SolveLevel(AppDriver app)
        {
            // The word list is taken once, before any drag, and each Solve is yielded as a nested
            // step.
            foreach (var word in Words(app))
                yield return Solve(app, word);
            // Locking the last word ends the level, and the harness waits for the success screen.
            yield return app.OnTop("LevelSuccessScreen");
        }

        [Fact]
        public void TheTutorialComesOnceOnTheFirstGameAndClosesWithATapInItsCornerOrBack()
        {
            // With nothing saved, ShowTutorial has its first-launch value, so the tutorial comes
            // before the first game.
            Storage.Wipe();
            var tops = new List<string>();
            AppDriver.Play(app => Tutorial(app, tops));
            Assert.Equal(new[] { "TutorialScreen", "GameScreen", "GameScreen" }, tops);
            // Once the tutorial has been seen, false is saved, and that is why the second OpenGame
            // goes straight to the game.
            Assert.False(new SettingsStorage().ShowTutorial);
        }

        private static IEnumerable Tutorial(AppDriver app, List<string> tops)
        {
            yield return app.OnTop("MainScreen");
            yield return app.Tap(240, 400);
            yield return app.OnTop("TutorialScreen");
            tops.Add(app.Top.GetType().Name);
            // A tap outside the bottom right quarter does nothing.
            yield return app.Tap(100, 100);
            yield return app.OnTop("TutorialScreen");
            // This tap lies inside the corner, so it closes the tutorial and the game screen
            // shows.
            yield return app.Tap(420, 740);
            yield return app.OnTop("GameScreen");
            tops.Add(app.Top.GetType().Name);

            // Back on Game, then the game again: no tutorial now.
            yield return app.Back();
            // OpenGame waits for the main screen again, so the Back above has to have closed the
            // game.
            yield return OpenGame(app);
            tops.Add(app.Top.GetType().Name);
        }

        [Fact]
        public void TutorialClosesWithBack()
        {
            Storage.Wipe();
            string top = null;
            // Iterators cannot take ref or out parameters, so the top screen's name is passed out
            // through a callback.
            AppDriver.Play(app => TutorialBack(app, t => top = t));
            Assert.Equal("GameScreen", top);
        }

        private static IEnumerable TutorialBack(AppDriver app, Action<string> top)
        {
            yield return app.OnTop("MainScreen");
            yield return app.Tap(240, 400);
            yield return app.OnTop("TutorialScreen");
            yield return app.Back();
            yield return app.OnTop("GameScreen");
            top(app.Top.GetType().Name);
        }

        [Fact]
        public void DraggingLettersIntoOrderLocksEachWordAndTheLastOneEndsTheLevel()
        {
            // Three hints and no levels done, so the first level is played.
            Returning(3, 0);
            var changes = 0;
            var locked = 0;
            AppDriver.Play(app => Play(app, () => changes++, () => locked++));
            // Every word raises Changed at least once before it locks, and there are four words.
            Assert.True(changes >= 4);
            Assert.Equal(4, locked);
            // Finishing the level raises the saved count from 0 to 1.
            Assert.Equal(1, new JsonVarStorage("LevelProgress").Get<int>("LevelsCompleted"));
        }

        private static IEnumerable Play(AppDriver app, Action changed, Action locked)
        {
            yield return OpenGame(app);
            foreach (var word in Words(app))
            {
                // The handlers are added before any drag, so every change and lock in SolveLevel
                // is counted.
                word.Changed += (s, e) => changed();
                word.Locked += (s, e) => locked();
            }
            yield return SolveLevel(app);
        }

        [Fact]
        public void AHintPutsOneLetterRightAndCostsOneWhileCancelCostsNothing()
        {
            // Two hints: one is spent on OK, none on Cancel, and the last one on the second OK.
            Returning(2, 0);
            var lockedLetters = new List<int>();
            var hintsSeen = new List<int>();
            AppDriver.Play(app => Hint(app, lockedLetters, hintsSeen));
            // Traced: 2 at the start, 1 after OK, still 1 after Cancel, 0 after the last OK.
            Assert.Equal(new[] { 2, 1, 1, 0 }, hintsSeen);
            // The hint locks one letter (and the word, when that was its last wrong letter); cancel
            // changes nothing.
            Assert.InRange(lockedLetters[0], 1, 8);
            // The count after Cancel equals the count after OK, so Cancel locked no letter.
            Assert.Equal(lockedLetters[0], lockedLetters[1]);
            // A new HintManager reads the saved count, so the spent hints were also stored.
            Assert.Equal(0, new HintManager().HintsLeft);
        }

        private static IEnumerable Hint(AppDriver app, List<int> lockedLetters, List<int> hintsSeen)
        {
            yield return OpenGame(app);
            var hints = app.Engine.HintManager;
            // The hint is expected to act on this word: both counts of locked letters are taken
            // from it.
            var first = Words(app).First(w => !w.IsLocked);
            // A Func, so the count is taken again each time it is called, after each box has
            // closed.
            Func<int> lockedInFirst = () => Enumerable.Range(0, first.Length).Count(i => first.IsLetterLocked(i));
            hintsSeen.Add(hints.HintsLeft);

            yield return app.Tap(View(app).HintBtn.BoundingBox);
            yield return app.OnTop("MsgScreenAndroid");
            // Message is the text of the open box; the hint costs one.
            Assert.Equal("Activate 1 hint?", app.Message);
            yield return app.TapButton("OK");
            hintsSeen.Add(hints.HintsLeft);
            lockedLetters.Add(lockedInFirst());

            yield return app.Tap(View(app).HintBtn.BoundingBox);
            yield return app.OnTop("MsgScreenAndroid");
            yield return app.TapButton("Cancel");
            hintsSeen.Add(hints.HintsLeft);
            lockedLetters.Add(lockedInFirst());

            yield return app.Tap(View(app).HintBtn.BoundingBox);
            yield return app.TapButton("OK");
            hintsSeen.Add(hints.HintsLeft);

            // With no hints left the button opens the store (billing says purchases are supported).
            yield return app.Tap(View(app).HintBtn.BoundingBox);
            // With no hints left, the step is a condition that becomes true once the store is on
            // the screen stack or the no-internet message shows.
            yield return (Func<bool>)(() => app.Engine.ScreenManager.GetScreens().Any(s => s.GetType().Name == "HintStoreScreen")
                                            || app.Message == Consts.Get<string>("NoInternetMsg"));
        }

        [Fact]
        public void LevelSuccessShowsTheLevelItsFreeHintAndAdAndNextOrBackGoesOn()
        {
            // No hints and one level done; finishing the level adds a free hint, so "hint 1" is
            // read on both success screens.
            Returning(0, 1);
            var seen = new List<string>();
            AppDriver app = null;
            AppDriver.Play(a => Success(app = a, seen), 8000);
            // Traced: the first success screen names Level 3 and shows the ad; Next opens level 3,
            // whose success screen names Level 4; Back from it leaves the game on level 4.
            Assert.Equal(new[] { "Level 3", "hint 1", "ad", "next level 3", "Level 4", "hint 1", "back level 4" }, seen);
            // The ad's link is only checked when a network is present.
            if (NetworkInterface.GetIsNetworkAvailable())
                Assert.Contains("StartActivity: android.intent.action.VIEW https://", app.Printed);
        }

        private static IEnumerable Success(AppDriver app, List<string> seen)
        {
            yield return OpenGame(app);
            yield return SolveLevel(app);
            var view = (LevelSuccessView)AppDriver.Get(app.Top, "_levelSuccessView");
            var info = (InfoView)AppDriver.Get(view, "InfoView");
            seen.Add(info.BtnText.Text);
            seen.Add("hint " + app.Engine.HintManager.HintsLeft);
            var ads = (AdControl)AppDriver.Get(app.Top, "_adControl");
            // "ad" is recorded only while the ad control is active.
            if (ads.IsActive) seen.Add("ad");
            // Follows private fields from the ad control to its active ad and then to its house
            // ad, whose box is tapped.
            var adBox = (GlobalEngine.Base.BoundingBox)AppDriver.Get(AppDriver.Get(AppDriver.Get(ads, "_activeAd"), "_houseAd"), "BoundingBox");
            yield return app.Tap(adBox);
            // Whatever the ad opened is closed with Back until the success screen is on top again,
            // however many screens that takes.
            while (!app.IsTop("LevelSuccessScreen"))
                yield return app.Back();

            yield return app.Tap(view.NextLvlBtn.BoundingBox);
            yield return app.OnTop("GameScreen");
            // CurrentLevelIndex counts from 0, so 1 is added to get the level's number.
            seen.Add("next level " + (((FourWordsLibrary.Controllers.GameControl)AppDriver.Get(app.Top, "_gameControl")).CurrentLevelIndex + 1));

            yield return SolveLevel(app);
            // The view is read again, because a new success screen is on top now.
            info = (InfoView)AppDriver.Get(AppDriver.Get(app.Top, "_levelSuccessView"), "InfoView");
            seen.Add(info.BtnText.Text);
            seen.Add("hint " + app.Engine.HintManager.HintsLeft);
            // Back from this success screen returns to the game, whose level index has already
            // moved past the solved level.
            yield return app.Back();
            yield return app.OnTop("GameScreen");
            seen.Add("back level " + (((FourWordsLibrary.Controllers.GameControl)AppDriver.Get(app.Top, "_gameControl")).CurrentLevelIndex + 1));
        }
    }
}
