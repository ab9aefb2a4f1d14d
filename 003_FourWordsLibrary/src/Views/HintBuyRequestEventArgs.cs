/*
 * Event data holding the hint store item chosen for purchase, set once by the constructor.
 */
using System;
using FourWordsLibrary.HintStore;

namespace FourWordsLibrary.Views
{
    public class HintBuyRequestEventArgs : EventArgs
    {
        public HintUnitData SelectedItem { get; private set; }

        public HintBuyRequestEventArgs(HintUnitData selectedItem)
        {
            SelectedItem = selectedItem;
        }
    }
}
