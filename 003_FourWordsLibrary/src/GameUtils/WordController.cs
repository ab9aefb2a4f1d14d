/*
 * Declares two enumerations: word length modes and word sound types.
 */
using GlobalEngine.AssetUtils;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.GameUtils
{
	public enum WordMode
	{
		Default,
		Long,
		ExtraLong
	}

	public enum WordSoundType
	{
		Lock,
		Hint,
		Swap
	}
}
