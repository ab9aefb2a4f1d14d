using System;
using System.IO;
using System.Linq;
using GlobalEngine.Helpers;
using GlobalEngine.VarStorageUtils;

namespace FourWordsLibrary.Model
{
    /// <summary>
    /// Manages a LevelPack and saves/loads/deletes LevelSaves.
    /// </summary>
    public class PackManager
    {
        #region Events

        /// <summary>
        /// Occurs when a level has started.
        /// </summary>
        public event EventHandler LevelChanged;

        #endregion

        #region Dir consts

        /// <summary>
        /// Relative folder holding at most one level save file; SaveLevel clears it before writing.
        /// </summary>
        readonly string _levelSaveDir = "LevelSave";

        #endregion

        #region Fields

        /// <summary>
        /// The storage/retrieval mechanism
        /// for level progress.
        /// </summary>
        private readonly JsonVarStorage _levelProgressVarStorage;

        #endregion

        #region Properties

        /// <summary>
        /// The total number of levels in the pack.
        /// </summary>
        public int TotalLevels { get { return LevelPack.Levels.Length; } }

        /// <summary>
        /// The index of the current level.
        /// </summary>
        public int CurrentLevelIndex { get; private set; }

        /// <summary>
        /// Whether the player is on the L+1th level.
        /// </summary>
        public bool IsPackFinished
        {
            // Valid indices run from 0 to TotalLevels - 1, so an index equal to TotalLevels means
            // every level is done.
            get { return CurrentLevelIndex >= TotalLevels; }
        }

        /// <summary>
        /// References the LevelPack that this
        /// PackManager is managing.
        /// </summary>
        public LevelPack LevelPack { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a PackManager.
        /// </summary>
        /// <param name="levelPack">The LevelPack that the 
        /// PackManager will manage.</param>
        public PackManager(LevelPack levelPack)
        {
            LevelPack = levelPack;

            // Progress keys: "LevelsCompleted" holds the index of the next level to play, and
            // "LevelId" holds that level's Id when one remains.
            _levelProgressVarStorage = new JsonVarStorage("LevelProgress");

            // The count takes priority and is clamped to the pack size, so a pack that has shrunk
            // ends up finished rather than out of range. For example, a stored 12 with 10 levels
            // gives index 10.
            if (_levelProgressVarStorage.Exists("LevelsCompleted"))
                CurrentLevelIndex = Math.Min(_levelProgressVarStorage.Get<int>("LevelsCompleted"), LevelPack.Levels.Length);
            else if (_levelProgressVarStorage.Exists("LevelId"))
            {
                // Fallback when only an Id was stored: look the level up by Id. If it is not
                // found, the index stays at its default of 0.
                var level = LevelPack.Levels.FirstOrDefault(
                    (lvl) => lvl.Id == _levelProgressVarStorage.Get<String>("LevelId"));

                if (level != null)
                    CurrentLevelIndex = Array.IndexOf(LevelPack.Levels, level);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Gets the level the player is currently on.
        /// </summary>
        /// <returns>The Level object for the current level.</returns>
        public Level GetCurrentLevel()
        {
            // Returns null once the pack is finished, instead of indexing past the end of the
            // array.
            return IsPackFinished ? null : LevelPack.Levels[CurrentLevelIndex];
        }

        /// <summary>
        /// Gets the level with the supplied index
        /// </summary>
        /// <returns>The Level object for the specified level index.</returns>
        public Level GetLevelAtIndex(int index)
        {
            // No bounds check: an index outside 0..TotalLevels-1 throws from the array access.
            return LevelPack.Levels[index];
        }

        /// <summary>
        /// Gets the LevelSave for the current level.
        /// </summary>
        /// <returns>The LevelSave object for the current level.</returns>
        public LevelSave GetLevelSave()
        {
            // A null result means there is nothing to resume: the pack is finished, no file
            // exists, or the file could not be read.
            if (IsPackFinished)
                return null;

            var filePath = GetCurrentLvlSavePath();

            if (String.IsNullOrEmpty(filePath))
                return null;

            try
            {
                // Any read or deserialise failure is treated the same as having no save.
                return FileHelper.ReadObjFromXml<LevelSave>(filePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Advances to the next level and saves the progress.
        /// </summary>
        public void AdvanceToNextLevel()
        {
            if (IsPackFinished)
                return;

            // Save the progress before raising LevelChanged, so listeners that query the manager
            // see state that is already persisted.
            CurrentLevelIndex++;
            SaveLevelProgress();

            // Notify any listeners that the level changed
            if (LevelChanged != null)
                LevelChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves a the current LevelSave.
        /// </summary>
        /// <param name="levelSave">The LevelSave to save.</param>
        public void SaveLevel(LevelSave levelSave)
        {
            if (IsPackFinished)
                return;

            // We can only save one LevelSave at a time
            FileHelper.ClearDirectory(_levelSaveDir);
            // The file name comes from the current level's Id, so a save only ever matches the
            // level the player is on.
            FileHelper.WriteObjToXml(levelSave, GetCurrentLvlSavePath());
        }

        /// <summary>
        /// Resets the level progress, starting at level 1.
        /// </summary>
        public void Reset()
        {
            CurrentLevelIndex = 0;

            // Saving after the reset overwrites the stored count with 0.
            SaveLevelProgress();

            // We can only save one LevelSave at a time
            FileHelper.DeleteDirectory(_levelSaveDir);

            // Notify any listeners that the level changed
            if (LevelChanged != null)
                LevelChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the full filepath for the current level's save file.
        /// </summary>
        /// <returns>The full filepath of the current level's save file.</returns>
        private String GetCurrentLvlSavePath()
        {
            // Empty once the pack is finished; GetLevelSave checks for this before reading.
            return IsPackFinished ? String.Empty : Path.Combine(_levelSaveDir, "Level_Save_" + LevelPack.Levels[CurrentLevelIndex].Id);
        }

        /// <summary>
        /// Saves level progress, such that even if the player exits and
        /// comes back to this level, they will not have to restart.
        /// </summary>
        private void SaveLevelProgress()
        {
            // Clearing first stops a stale "LevelId" from surviving when the last level has been
            // passed.
            _levelProgressVarStorage.Clear();

            _levelProgressVarStorage.Save("LevelsCompleted", CurrentLevelIndex);
            // No Id is stored once the index reaches the pack length.
            if (CurrentLevelIndex < LevelPack.Levels.Length)
                _levelProgressVarStorage.Save("LevelId", LevelPack.Levels[CurrentLevelIndex].Id);
        }

        #endregion
    }
}
