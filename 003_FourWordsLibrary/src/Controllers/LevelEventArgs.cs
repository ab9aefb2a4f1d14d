/*
 * Base event data holding a level's index and id, both fixed at construction.
 */
using System;

namespace FourWordsLibrary.Controllers {
  public class LevelEventArgs : EventArgs {
    public int LevelIndex { get; private set; }
    public string LevelId { get; private set; }

    public LevelEventArgs(int levelIndex, string levelId) {
      LevelIndex = levelIndex;
      LevelId = levelId;
    }
  }
}
