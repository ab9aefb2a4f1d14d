/*
 * Watches a list of words and raises LevelCompleted once no word remains unlocked. Each word's
 * Locked event triggers the check, and when it passes, the handlers are detached so the event
 * fires once.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace FourWordsLibrary.GameUtils
{
	internal class LevelCompleteDetector
	{
		private readonly List<Word> _words;

		public event EventHandler LevelCompleted;

		public LevelCompleteDetector(List<Word> words)
		{
			_words = words;

			foreach (var word in words)
			{
				word.Locked += OnWordLocked;
			}
		}

		private void OnWordLocked(object sender, EventArgs eventArgs)
		{
			if (_words.Any(word => !word.IsLocked))
				return;

			foreach (var word in _words)
			{
				word.Locked -= OnWordLocked;
			}

			if (LevelCompleted != null) 
				LevelCompleted(this, EventArgs.Empty);
		}
	}
}
