using GlobalEngine.Base;

namespace FourWordsLibrary.GameUtils
{
	public partial class Word
	{
		/// <summary>
		/// A state of a word: idle, swapping the letter given to Activate, or locked.
		/// </summary>
		private interface IWordState : IState, IInputHandler
		{
		}
	}
}
