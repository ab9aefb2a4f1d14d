using GlobalEngine.Base;

namespace FourWordsLibrary.Controllers
{
    public partial class GameControl
    {
        /// <summary>
        /// A state of the game: playing, level success or game over.
        /// </summary>
        private interface IGameState : IState, IInputHandler
        {
        }
    }
}
