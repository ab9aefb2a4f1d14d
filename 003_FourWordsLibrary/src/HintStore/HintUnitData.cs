/*
 * Holds three values set once in the constructor: a string Id, an integer HintCount and a string
 * Cost, read-only from outside.
 */
namespace FourWordsLibrary.HintStore
{
    public class HintUnitData
    {
        public string Id { get; private set; }
        public int HintCount { get; private set; }
        public string Cost { get; private set; }

        public HintUnitData(string id, int hintCount, string cost)
        {
            Id = id;
            HintCount = hintCount;
            Cost = cost;
        }
    }
}
