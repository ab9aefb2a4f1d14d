/*
 * Declares a two-value enumeration of freebie kinds, with no other members.
 */
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ScreenUtils;
using Microsoft.Xna.Framework;

namespace FourWordsLibrary.Views {
	public enum Freebie {
		Review,
		FacebookLike
	}
}
