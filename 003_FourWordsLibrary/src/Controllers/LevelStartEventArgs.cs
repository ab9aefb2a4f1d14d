/*
 * Level event data that also records whether the level started fresh, fixed at construction.
 */
namespace FourWordsLibrary.Controllers {
  public class LevelStartEventArgs : LevelEventArgs {
    public bool FreshStart { get; private set; }

    public LevelStartEventArgs(int levelIndex, string levelId, bool freshStart)
      : base(levelIndex, levelId) {
      FreshStart = freshStart;
    }
  }
}
