/*
 * Carries the outcome of a finished level: its index, picture and words, which are set once by the
 * constructor. HintsAdded and IsGameOver stay settable afterwards.
 */
using System.Collections.Generic;
using FourWordsLibrary.Model;
using Microsoft.Xna.Framework.Graphics;

namespace FourWordsLibrary.Utils
{
    public class LevelSuccessArgs
    {
        public int LevelIndex { get; private set; }

        public List<string> Words { get; private set; }

        /// <summary>
        /// LevelResultView reads this flag to decide whether to lay out and draw its hint icon.
        /// </summary>
        public bool HintsAdded { get; set; }

        public bool IsGameOver { get; set; }

        public Texture2D Pic { get; private set; }

        public LevelSuccessArgs(int levelIndex, Texture2D pic, List<string> words)
        {
            LevelIndex = levelIndex;
            Pic = pic;
            Words = words;
        }
    }
}
