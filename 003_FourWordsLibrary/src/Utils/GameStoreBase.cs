namespace FourWordsLibrary.Utils
{
    /// <summary>
	/// Store interface. Both platform-specific stores (Android and iOS) need to derive from this.
	/// </summary>
    public abstract class GameStoreBase
    {
        public abstract bool IsEnabled { get; }

        #region Conveniance functions

        /// <summary>
        /// Builds the thank-you message on two lines, e.g. 5 gives "5 Hints Added!" then "Thank
        /// you.".
        /// </summary>
        static public string GetHintsAddedMsg(int hintsAdded)
        {
            return $"{hintsAdded} Hints Added!\nThank you.";
        }

        #endregion     
    }
}
