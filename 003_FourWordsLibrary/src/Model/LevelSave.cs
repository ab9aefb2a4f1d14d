using System;
using System.Collections.ObjectModel;

namespace FourWordsLibrary.Model
{
    /// <summary>
    /// Represents a different save states of a level.
    /// </summary>
    public class LevelSave
    {
        #region Properties

        /// <summary>
        /// The ID of the level.
        /// </summary>
        public string LevelId { get; set; }

        /// <summary>
        /// The saved words of the level.
        /// </summary>
        public Collection<WordSave> WordSaves { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a LevelSave.
        /// </summary>
        public LevelSave()
        {
            // Defaults keep a fresh LevelSave non-null, so callers can add WordSaves without
            // checking for null.
            LevelId = String.Empty;
            WordSaves = new Collection<WordSave>();
        }

        #endregion
    }
}
