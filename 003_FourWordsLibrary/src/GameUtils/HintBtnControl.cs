/*
 * Keeps the hint button's label in step with the hint count, refreshing it at construction and on
 * every HintCountChanged.
 */
using FourWordsLibrary.Utils;
using GlobalEngine;

namespace FourWordsLibrary.GameUtils
{
	class HintBtnControl
	{
		private readonly HintBtn _hintBtn;
		private readonly GameStoreBase _storeManager;
		private readonly HintManager _hintManager;

		public HintBtnControl(HintBtn hintBtn, HintManager hintManager, GameStoreBase storeManager)
		{
			_hintManager = hintManager;
			_storeManager = storeManager;
			_hintBtn = hintBtn;
			UpdateHintBtnText();
			hintManager.HintCountChanged += (sender, args) => UpdateHintBtnText();
		}

		private void UpdateHintBtnText()
		{
			// With no hints left, the label shows "+" when the store is enabled and "0" otherwise.
			if (_hintManager.HintsLeft > 0)
				_hintBtn.HintsLeft = _hintManager.HintsLeft.ToString();
			else if (_storeManager.IsEnabled)
				_hintBtn.HintsLeft = "+";
			else 
				_hintBtn.HintsLeft = "0";
		}
		
	}
}
