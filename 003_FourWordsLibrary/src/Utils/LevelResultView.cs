/*
 * Shows the result of a finished level: the level picture beside its words, and a pulsing hint
 * icon when LevelSuccessArgs.HintsAdded is set. The outer view lays out the nested PicWords block
 * and the hint icon, and runs Layout again whenever its box is resized. PicWords puts the picture
 * in its left half and one label per word in a grid in its right half. It then gives every word
 * the smallest scale found among them, so all words render at one size. Both classes drive their
 * pulsing through their own ModifiersManager, which must be updated every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FourWordsLibrary.GameUtils;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.ModifierUtils;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Utils
{
    public class LevelResultView : IComponent
    {
        private readonly Texture _hintTex;
        private readonly LevelSuccessArgs _levelSuccessArgs;
        private readonly PicWords _picWords;

        public BoundingBox BoundingBox { get; private set; }

        private readonly ModifiersManager _modifiersManager = new ModifiersManager();

        public LevelResultView(RectangleF drawArea, LevelSuccessArgs levelSuccessArgs, AssetManager assetManager, SpriteBatch spriteBatch)
        {
            BoundingBox = new BoundingBox(drawArea);
            _levelSuccessArgs = levelSuccessArgs;

            _hintTex = new Texture(assetManager.LoadKey<Texture2D>("OneHint"), spriteBatch);
            _hintTex.BoundingBox.OriginNormalized = new Vector2(0.5f);

            _picWords = new PicWords(levelSuccessArgs.Pic, levelSuccessArgs.Words, assetManager, spriteBatch);

            // The box already has a size from drawArea, so Layout runs once here; later resizes
            // reach it through SizeChanged.
            Layout();

            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            // Advances the pulsing of the hint icon; the words pulse through PicWords' own
            // manager.
            _modifiersManager.Update(elapsedGameTime);
            _picWords.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            _picWords.Draw(tint);

            // The hint icon is laid out only when HintsAdded is true, so it is drawn only then.
            if (_levelSuccessArgs.HintsAdded)
                _hintTex.Draw(tint);
        }

        private void Layout()
        {
            // Without hints, PicWords takes the full width and half the height, centred
            // vertically.
            _picWords.BoundingBox.Size = new Vector2(BoundingBox.Width, BoundingBox.Height / 2);
            _picWords.BoundingBox.Center = BoundingBox.Center;

            if (_levelSuccessArgs.HintsAdded)
            {
                // With hints, PicWords is moved to the top half and the hint goes in the bottom
                // half. For a 400x800 box at top 0, PicWords is 400x400 at the top, and the hint
                // is 200 high with its centre at y 600.
                _picWords.BoundingBox.TopLeft = BoundingBox.TopLeft;

                _hintTex.BoundingBox.Height = BoundingBox.Height / 4;
                // Width follows the texture's aspect ratio for the chosen height.
                _hintTex.BoundingBox.Width = LayoutHelper.GetWidthRespectRatio(_hintTex.Texture.Width, _hintTex.Texture.Height,
                                                                          _hintTex.BoundingBox.Height);

                _hintTex.BoundingBox.CenterX = BoundingBox.CenterX;
                _hintTex.BoundingBox.CenterY = BoundingBox.Top + BoundingBox.Height * 0.75f;

                // Clearing first means repeated layouts keep a single pulse on the icon instead of
                // stacking them.
                _modifiersManager.Clear();
                _modifiersManager.AddComEffect(new PulsateModifier(_hintTex));
            }
        }

        /// <summary>
        /// Picture on the left and word labels on the right, all drawn within one bounding box.
        /// </summary>
        private class PicWords : IComponent
        {
            public BoundingBox BoundingBox { get; private set; }

            private Texture _pic;
            private ModifiersManager _modifiersManager = new ModifiersManager();
            private readonly List<TextLabel> _words = new List<TextLabel>();
            private Grid _wordGrid;

            public PicWords(Texture2D pic, List<string> words, AssetManager assetManager, SpriteBatch spriteBatch)
            {
                BoundingBox = new BoundingBox();

                // One grid cell per word; word i goes into cell (i, 0).
                _wordGrid = new Grid(words.Count, 1);

                _pic = new Texture(pic, spriteBatch);

                foreach (var word in words)
                {
                    var wordLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("BoldFont"), spriteBatch);
                    wordLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
                    wordLabel.Text = word;
                    _words.Add(wordLabel);

                    // Pulse modifiers are added once here and are not rebuilt by Layout.
                    _modifiersManager.AddComEffect(new PulsateModifier(wordLabel));
                }

                BoundingBox.SizeChanged += (sender, args) => Layout();
            }

            public void Update(TimeSpan elapsedGameTime)
            {
                _modifiersManager.Update(elapsedGameTime);
                foreach (var textLabel in _words)
                    textLabel.Update(elapsedGameTime);
            }

            public void Draw(Color tint)
            {
                _pic.Draw(tint);
                foreach (var textLabel in _words)
                    textLabel.Draw(tint);
            }

            private void Layout()
            {
                var left = new BoundingBox(BoundingBox.Left, BoundingBox.Top, BoundingBox.Width / 2, BoundingBox.Height);

                // The picture is a square at 90% of the left half's shorter side. A 400x400 box
                // gives a 200x400 left half and a 180x180 picture centred in it.
                _pic.BoundingBox.Size = new Vector2(Math.Min(left.Width, left.Height) * 0.9f);
                _pic.BoundingBox.Center = left.Center;
                // Parenting by position only lets later moves of this box carry the picture along
                // without resizing it.
                _pic.BoundingBox.SetParent(this, ParentSyncType.PositionOnly);


                _wordGrid.Clear();
                for (var i = 0; i < _words.Count; i++)
                {
                    // Detaches each label from any earlier parent before the grid places it again.
                    _words[i].BoundingBox.SetParentToNull();
                    _wordGrid.AddElement(_words[i], new Int2(i, 0), HorizentalAlign.Center, VerticalAlign.Center);
                }

                _wordGrid.BoundingBox.Size = left.Size;
                // The grid sits in the right half, directly beside the left half.
                _wordGrid.BoundingBox.TopLeft = left.TopRight;
                _wordGrid.BoundingBox.SetParent(this, ParentSyncType.PositionOnly);


                // First throws if there are no words. The label with the smallest horizontal scale
                // sets the scale for all the others.
                var labelWithLeastScale = _words.OrderBy(com => com.SpriteScale.X).First();

                foreach (var word in _words)
                {
                    if (word == labelWithLeastScale)
                        continue;

                    // Applying the shared scale and refitting keeps every word the same text size,
                    // one that fits in each cell.
                    word.SpriteScale = labelWithLeastScale.SpriteScale;
                    word.FitToContents();
                }
            }
        }
    }
}
