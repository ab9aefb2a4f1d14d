using GlobalEngine.Base;

namespace GlobalEngine.TouchInput
{
    public partial class InputDetector
    {
        /// <summary>
        /// A state of the detector: idle or down.
        /// </summary>
        private interface IInputState : IState, IInputHandler
        {
        }
    }
}
