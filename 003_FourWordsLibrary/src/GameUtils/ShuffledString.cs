using System.Linq;
using GlobalEngine.Base;

namespace FourWordsLibrary.GameUtils
{
	/// <summary>
	/// The letters of a string in a random order. A string with at least two different letters
	/// never comes back in its own order.
	/// </summary>
	public class ShuffledString
	{
		public string Shuffled { get; private set; }

		public ShuffledString(string original)
		{
			var letters = original.ToCharArray();
			var canDiffer = letters.Distinct().Count() > 1;
			do
			{
				// Fisher-Yates: each letter swaps with one at or before it.
				for (var i = letters.Length - 1; i > 0; i--)
				{
					var j = RandomNumGen.Instance.Next(0, i + 1);
					var letter = letters[i];
					letters[i] = letters[j];
					letters[j] = letter;
				}
			}
			while (canDiffer && new string(letters) == original);
			Shuffled = new string(letters);
		}
	}
}
