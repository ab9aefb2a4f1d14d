/*
 * Holds the hint count and saves it under HintsRemaining in JSON storage. Every change goes
 * through the HintsLeft setter, which raises HintCountChanged, and the constructor's own handler
 * saves the new value.
 */
using System;
using GlobalEngine.VarStorageUtils;

namespace FourWordsLibrary.GameUtils
{
	/// <summary>
	/// Keeps and stores the number of hints left
	/// </summary>
	public class HintManager
	{
		private int _hintsLeft;
		private readonly JsonVarStorage _varStorage;

		/// <summary>
		///     Hints left for user to use
		/// </summary>
		public int HintsLeft
		{
			get
			{
				return _hintsLeft;
			}
			private set
			{
				_hintsLeft = value;
				if (HintCountChanged != null)
					HintCountChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler HintCountChanged;
		#region Constructors

		public HintManager()
		{
			_varStorage = new JsonVarStorage("HintsVault");
			// Loading writes the field directly, so no event fires and nothing is saved; with no
			// stored value the count starts at 0.
			if (_varStorage.Exists("HintsRemaining"))
				_hintsLeft = _varStorage.Get<int>("HintsRemaining");


			HintCountChanged += (sender, args) => _varStorage.Save("HintsRemaining", HintsLeft);
		}
		#endregion Constructors

		public void AddHints(int count)
		{
			HintsLeft += count;
		}

		public void ConsumeHint()
		{
			// At zero this does nothing, so consuming never makes the count negative.
			if (HintsLeft > 0)
				HintsLeft--;
		}

	}
}
