using System.Collections.ObjectModel;
using FourWordsLibrary.GameUtils;

namespace FourWordsLibrary.Model
{
    /// <summary>
    /// Represent a saved word that may be locked.
    /// </summary>
    public class WordSave
    {
        #region Properties

        /// <summary>
        /// The ordered word.
        /// Represented as a string of letters
        /// concatenated together.
        /// </summary>
        public string OrderedWord { get; set; }

        /// <summary>
        /// A shuffled version of the ordered word.
        /// </summary>
        public string ShuffledWord { get; set; }

        /// <summary>
        /// The collection of letter indices which are locked.
        /// </summary>
        public Collection<int> LockedLetterIndices { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Empty contructor for usage with deserialization
        /// </summary>
        public WordSave()
        {
            // Deserialisation needs a parameterless constructor, and this one starts with an empty
            // locked list rather than null.
            LockedLetterIndices = new Collection<int>();
        } 

        /// <summary>
        /// Create a saved version of a specified word.
        /// </summary>
        /// <param name="word">The word to save.</param>
        public WordSave(Word word)
        {
            OrderedWord = word.OrderedWord;
            // ShuffledWord is taken from word.ToString(), which holds the letters in their current
            // order rather than the solved order.
            ShuffledWord = word.ToString();

            var lockedLetterIndices = new Collection<int>();

            // Records the position of every locked letter. For example, a 4-letter word with
            // letters 0 and 2 locked stores {0, 2}.
            for (int i = 0; i < word.Length; i++)
            {
                if (word.IsLetterLocked(i))
                    lockedLetterIndices.Add(i);
            }

            LockedLetterIndices = lockedLetterIndices;
        }

        #endregion
    }
}
