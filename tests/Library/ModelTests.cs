/*
 * Checks that pack progress, level saves, hints and settings survive into new manager objects
 * built over the same storage, and that shuffling keeps the letters. Each test calls Storage.Wipe
 * before it starts, because its assertions read back what earlier instances stored. The class is
 * in the "Game" collection, so it runs apart from the other tests that use shared state.
 */
using System.Linq;
using FourWords.Tests.Harness;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using GlobalEngine.Helpers;
using GlobalEngine.VarStorageUtils;
using Xunit;

namespace FourWords.Tests.Library
{
    [Collection("Game")]
    public class ModelTests
    {
        /// <summary>
        /// Every level gets the given id and the same two words, so only the ids differ between
        /// levels.
        /// </summary>
        private static LevelPack Pack(params string[] ids)
        {
            return new LevelPack { Levels = ids.Select(id => new Level { Id = id, Words = new[] { "sun", "sand" } }).ToArray() };
        }

        [Fact]
        public void PackManagerAdvancesSavesRestoresAndResets()
        {
            Storage.Wipe();
            var pack = Pack("A1", "B2", "C3");
            var manager = new PackManager(pack);
            var changes = 0;
            manager.LevelChanged += (s, e) => changes++;
            Assert.Equal("A1", manager.GetCurrentLevel().Id);

            // One advance to index 1 raises LevelChanged once; SaveLevel adds no further change
            // event, so the count stays at 1.
            manager.AdvanceToNextLevel();
            manager.SaveLevel(new LevelSave { LevelId = "B2" });
            Assert.Equal(1, changes);
            var restored = new PackManager(pack);
            Assert.Equal(1, restored.CurrentLevelIndex);
            Assert.Equal("B2", restored.GetLevelSave().LevelId);

            // Two more advances take the index from 1 to 3, the level count, where the pack is
            // finished and there is no level or save; a further advance leaves the index at 3.
            manager.AdvanceToNextLevel();
            manager.AdvanceToNextLevel();
            Assert.True(manager.IsPackFinished);
            Assert.Null(manager.GetCurrentLevel());
            Assert.Null(manager.GetLevelSave());
            manager.AdvanceToNextLevel();
            Assert.Equal(3, manager.CurrentLevelIndex);

            // A stored count past a pack that has shrunk leaves that pack finished.
            Assert.True(new PackManager(Pack("A1", "B2")).IsPackFinished);

            // After Reset, managers built later start again at index 0 with no level save.
            manager.Reset();
            Assert.Equal(0, new PackManager(pack).CurrentLevelIndex);
            Assert.Null(new PackManager(pack).GetLevelSave());
        }

        [Fact]
        public void PackManagerFallsBackToTheStoredLevelId()
        {
            Storage.Wipe();
            // With no progress count stored, the stored level id picks the index: "C3" gives 2,
            // and an id not in the pack gives 0.
            var progress = new JsonVarStorage("LevelProgress");
            progress.Save("LevelId", "C3");
            Assert.Equal(2, new PackManager(Pack("A1", "B2", "C3")).CurrentLevelIndex);

            progress.Save("LevelId", "Gone");
            Assert.Equal(0, new PackManager(Pack("A1", "B2", "C3")).CurrentLevelIndex);
        }

        [Fact]
        public void LevelSaveRoundTripsThroughTheLevelSaveFolder()
        {
            Storage.Wipe();
            var pack = Pack("A1", "B2");
            var manager = new PackManager(pack);
            var save = new LevelSave { LevelId = "A1" };
            save.WordSaves.Add(new WordSave { OrderedWord = "SUN", ShuffledWord = "SNU" });
            save.WordSaves[0].LockedLetterIndices.Add(0);
            // The save for level A1 is read back from "LevelSave/Level_Save_A1", the path the test
            // overwrites below.
            manager.SaveLevel(save);

            var read = new PackManager(pack).GetLevelSave();
            Assert.Equal("A1", read.LevelId);
            Assert.Equal("SNU", read.WordSaves.Single().ShuffledWord);
            Assert.Equal(new[] { 0 }, read.WordSaves.Single().LockedLetterIndices);

            // A file that can't be read counts as no save.
            FileHelper.WriteObjToXml("not a level save", "LevelSave/Level_Save_A1");
            Assert.Null(new PackManager(pack).GetLevelSave());
        }

        [Fact]
        public void HintsAndSettingsPersist()
        {
            Storage.Wipe();
            var hints = new HintManager();
            // Two hints are added and three consumed; the count stops at 0. After three more are
            // added, a new HintManager reads 3.
            hints.AddHints(2);
            hints.ConsumeHint();
            hints.ConsumeHint();
            hints.ConsumeHint();
            Assert.Equal(0, hints.HintsLeft);
            hints.AddHints(3);
            Assert.Equal(3, new HintManager().HintsLeft);

            var settings = new SettingsStorage();
            // A fresh store is a first launch, with SoundFx and ShowTutorial on and the other
            // flags off.
            Assert.True(settings.IsFirstLaunch);
            Assert.True(settings.SoundFx && settings.ShowTutorial);
            Assert.False(settings.Review || settings.FBLike || settings.UserMadeIAP);
            string changed = null;
            // PropertyChanged carries the name of the property that was set.
            settings.PropertyChanged += (s, e) => changed = e.PropertyName;
            settings.UserMadeIAP = true;
            Assert.Equal("UserMadeIAP", changed);
            settings.SoundFx = false;

            // A second SettingsStorage is no longer a first launch, and it reads back both values
            // set above.
            var again = new SettingsStorage();
            Assert.False(again.IsFirstLaunch);
            Assert.False(again.SoundFx);
            Assert.True(again.UserMadeIAP);
        }

        [Fact]
        public void ShuffledStringKeepsTheLettersInAnotherOrder()
        {
            // Shuffling is checked 50 times, because each try must give a new order of the same
            // letters ("abilrry" when sorted).
            for (var i = 0; i < 50; i++)
            {
                var shuffled = new ShuffledString("library").Shuffled;
                Assert.NotEqual("library", shuffled);
                Assert.Equal("abilrry", new string(shuffled.OrderBy(c => c).ToArray()));
            }
            // A word of one repeated letter has no other order, so it comes back unchanged.
            Assert.Equal("aaa", new ShuffledString("aaa").Shuffled);
        }
    }
}
