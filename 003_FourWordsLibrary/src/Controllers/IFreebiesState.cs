using GlobalEngine.Base;

namespace FourWordsLibrary.Controllers {
  public abstract partial class FreebiesControlBase {
    /// <summary>
    /// A state of the freebies screen: idle, or rewarding the freebie given to Activate.
    /// </summary>
    private interface IFreebiesState : IState, IInputHandler {
    }
  }
}
