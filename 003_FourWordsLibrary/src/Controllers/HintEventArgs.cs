/*
 * Level event data that adds the hinted word to the level's index and id.
 */
namespace FourWordsLibrary.Controllers {
  public class HintEventArgs : LevelEventArgs {
    public string Word { get; private set; }

    public HintEventArgs(int levelIndex, string levelId, string word)
      : base(levelIndex, levelId) {
      Word = word;
    }
  }
}
