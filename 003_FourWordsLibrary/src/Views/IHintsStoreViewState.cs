using GlobalEngine.Base;

namespace FourWordsLibrary.Views
{
    public partial class HintStoreView
    {
        /// <summary>
        /// A state of the store view, which it updates and draws: retrieving or showing the packs.
        /// </summary>
        private interface IHintsStoreViewState : IState, IInputHandler, IUpdateable, IDrawable
        {
        }
    }
}
