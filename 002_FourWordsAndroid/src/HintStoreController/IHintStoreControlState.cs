using GlobalEngine.Base;

namespace FourWordsAndroid.HintStoreController
{
    internal partial class HintStoreControl
    {
        /// <summary>
        /// A state of the hint store: starting, retrieving the packs, awaiting input, purchasing
        /// the pack given to Activate, or exiting.
        /// </summary>
        private interface IHintStoreControlState : IState, IInputHandler
        {
        }
    }
}
