/*
 * Abstract contract for the game view. It exposes the hint, back and Facebook buttons and the
 * level index with protected setters so subclasses create them. It also requires bounds, a host
 * screen, the word collection, the current picture, per-frame Update and Draw, and SetLevel for
 * loading a level's picture and words.
 */
using Microsoft.Xna.Framework;
using GlobalEngine.ScreenUtils;
using GlobalEngine.AssetUtils;
using System.Collections.Generic;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework.Graphics;
using FourWordsLibrary.Utils;
using GlobalEngine.Base;
using GlobalEngine;
using FourWordsLibrary.GameUtils;
using GlobalEngine.UI;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.Views
{
    public abstract class GameViewBase : IScreenView
    {
        public HintBtn HintBtn { get; protected set; }
        public BasicButton BackBtn { get; protected set; }
        public BasicButton FacebookBtn { get; protected set; }
        public LevelIndex LevelIndex { get; protected set; }
        public abstract BoundingBox BoundingBox { get; }
        public abstract Screen Screen { get; protected set; }
        public abstract ICollection<Word> Words { get; }
        public abstract Texture2D Pic { get; }
        public abstract void Update(System.TimeSpan elapsedGameTime);
        public abstract void Draw(Color tint);
        public abstract void SetLevel(Texture2D pic, IEnumerable<Word> words);
    }
}
