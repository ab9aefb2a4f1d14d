/*
 * Game screen view holding a background, a picture stack, back, hint and Facebook buttons, a level
 * index and the level's words stacked below the picture. SetLevel swaps in a new picture and word
 * list and calls Layout, which also runs whenever the view's size changes. Layout places the back
 * button first. ArrangePicAndWords then sizes the picture and spaces the words, and only after
 * that are the level index and the hint and Facebook buttons placed relative to the picture stack.
 * That order matters, because those later placements read the stack's bounds.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.AssetUtils;
using Microsoft.Xna.Framework;
using GlobalEngine.TouchInput;
using FourWordsLibrary.Utils;
using GlobalEngine.Helpers;
using GlobalEngine.Base;
using GlobalEngine;
using GlobalEngine.ScreenUtils;
using System.Linq;
using GlobalEngine.UI;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngine.VarStorageUtils;
using GlobalEngine.Visual;
using FourWordsLibrary.GameUtils;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Views
{
    public sealed class GameView : GameViewBase
    {
        public override BoundingBox BoundingBox { get { return Screen.BoundingBox; } }
        public override Screen Screen { get; protected set; }

        public override ICollection<Word> Words { get { return _words; } }
        /// <summary>
        /// Replaced with a fresh copy on each SetLevel; ArrangePicAndWords sorts this list in
        /// place.
        /// </summary>
        List<Word> _words = new List<Word>();

        readonly Background _background;
        readonly AssetManager _assetManager;
        readonly PicStack _picStack;

        /// <summary>
        /// Fraction of a letter width used as the gap per word when estimating the total height of
        /// the words.
        /// </summary>
        readonly float _minWordSeperationRatio = 0.35f;

        public GameView(AssetManager assetManager, InputManager inputManager, Screen screen)
        {
            _assetManager = assetManager;
            Screen = screen;

            BackBtn = new BasicButton(inputManager, new Texture(assetManager.LoadKey<Texture2D>("BackBtn"), Screen.SpriteBatch));
            // Child elements are parented to the view with position syncing; the background also
            // syncs its size.
            BackBtn.BoundingBox.SetParent(this, ParentSyncType.Position);

            _background = new Background(assetManager, screen.SpriteBatchManager, inputManager);
            _background.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);

            HintBtn = new HintBtn(assetManager, Screen.SpriteBatch, inputManager, new RectangleF(0, 0, 50, 70));
            HintBtn.BoundingBox.SetParent(this, ParentSyncType.Position);

            FacebookBtn = new BasicButton(inputManager, new Texture(assetManager.LoadKey<Texture2D>("FacebookBtn"), Screen.SpriteBatch));
            FacebookBtn.BoundingBox.SetParent(this, ParentSyncType.Position);

            _picStack = new PicStack(_assetManager, Screen.SpriteBatch);

            LevelIndex = new LevelIndex(assetManager, Screen.SpriteBatch);

            // Any resize runs the full layout again.
            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        public override Texture2D Pic
        {
            get { return _picStack.Picture.Texture; }
        }

        public override void Update(TimeSpan elapsedGameTime)
        {
            foreach (var word in _words)
            {
                word.Update(elapsedGameTime);
            }

            BackBtn.Update(elapsedGameTime);
            LevelIndex.Update(elapsedGameTime);
            _picStack.Update(elapsedGameTime);
            FacebookBtn.Update(elapsedGameTime);
        }

        public override void Draw(Color tint)
        {
            _background.Draw(tint);
            _picStack.Draw(tint);

            BackBtn.Draw(tint);
            LevelIndex.Draw(tint);
            HintBtn.Draw(tint);
            FacebookBtn.Draw(tint);

            //draw last word last as its transp while swaping with other
            for (int i = 0; i < _words.Count; i++)
            {
                // A word is drawn at 20% tint while the word after it is swapping letters, so the
                // swapping word, drawn later in the loop, appears on top of a faded neighbor.
                if (i < _words.Count - 1 && _words[i + 1].IsSwappingLetters)
                {
                    _words[i].Draw(tint * 0.2f);
                }
                else
                {
                    _words[i].Draw(tint);
                }
            }
        }

        public override void SetLevel(Texture2D pic, IEnumerable<Word> words)
        {
            var picTexture = new Texture(pic, Screen.SpriteBatch);

            _words = new List<Word>(words);
            _picStack.Picture = picTexture; //sets box accordingly

            Layout();
        }

        void Layout()
        {
            // The back button's height is 5% of the view height but never below 40. It is fitted
            // to its texture ratio and offset from the top-left by the Margin constant.
            BackBtn.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(((Texture)BackBtn.Background).TextureSize,
                            new Vector2(BoundingBox.Width, Math.Max(40, 0.05f * BoundingBox.Height)));
            BackBtn.BoundingBox.TopLeft = BoundingBox.TopLeft + new Vector2(Consts.Get<float>("Margin"));

            //back btn bigger input
            var backBtnBounds = new BoundingBox(BackBtn.BoundingBox.Rectangle);
            // Its input area is three times its size and grows right and down from the same
            // top-left corner.
            backBtnBounds.Size *= 3;
            backBtnBounds.TopLeft = BackBtn.BoundingBox.TopLeft;
            BackBtn.SetCustomInputArea(backBtnBounds.Rectangle);

            ArrangePicAndWords(_picStack, _words);

            float margin = Consts.Get<float>("Margin") / 2;
            //level index
            LevelIndex.BoundingBox.Size = new Vector2(_picStack.BoundingBox.Width * 0.12f);
            LevelIndex.BoundingBox.BottomLeft = _picStack.GetInnerPicBoundingBox().TopRight;
            LevelIndex.BoundingBox.BottomLeft += new Vector2(-LevelIndex.BoundingBox.Width * 0.25f, LevelIndex.BoundingBox.Width * 0.25f);
            // spaceLeft is the larger of the overflow past the right edge and the overflow above
            // the top, margin included. If it is positive, the index moves left and down by that
            // amount plus margin.
            var spaceLeft = Math.Max(LevelIndex.BoundingBox.Right + margin - BoundingBox.Right, BoundingBox.Top - (LevelIndex.BoundingBox.Top - margin));
            if (spaceLeft > 0)
            {
                LevelIndex.BoundingBox.BottomLeft += new Vector2(-spaceLeft - margin, spaceLeft + margin);
            }

            //btn size respecting screen area
            HintBtn.BoundingBox.Width = _picStack.BoundingBox.Width * 0.18f;
            HintBtn.BoundingBox.Height = LayoutHelper.GetHeightRespectRatio(HintBtn.Ratio, HintBtn.BoundingBox.Width);
            HintBtn.BoundingBox.BottomRight = _picStack.Picture.BoundingBox.BottomRight;
            HintBtn.InputArea.BottomRight = _picStack.BoundingBox.BottomRight;

            //facebook btn
            FacebookBtn.BoundingBox.Rectangle = HintBtn.BoundingBox.Rectangle;
            FacebookBtn.BoundingBox.BottomLeft = _picStack.Picture.BoundingBox.BottomLeft;
            var facebookHelpBounds = new BoundingBox(FacebookBtn.BoundingBox.Rectangle);
            facebookHelpBounds.Size *= 2;
            facebookHelpBounds.BottomLeft = _picStack.BoundingBox.BottomLeft;
            FacebookBtn.SetCustomInputArea(facebookHelpBounds.Rectangle);
        }

        void ArrangePicAndWords(PicStack pic, List<Word> words)
        {
            //arrange words by length
            words.Sort(WordLengthComparison);

            //set letter width
            float letterWidth;
            var margin = 24f; //12px each side
            var seperation = (float)Consts.Get<int>("LetterSeperation");
            // The letter width leaves room for eight letters and seven gaps: width 480 and
            // separation 4 give (480 - 24 - 28) / 8 = 53.5.
            letterWidth = (BoundingBox.Width - margin - 7 * seperation) / 8;
            foreach (var word in words) word.SetLetterWidth(letterWidth, 3); 

            //word to word seperation
            var wordMargin = letterWidth * _minWordSeperationRatio;

            // With four words and that letter width, wordMargin is 18.725 and targetHeight is 4 *
            // 53.5 + 5 * 18.725 = 307.625.
            var targetHeight = letterWidth * words.Count + wordMargin * (words.Count + 1); //height to be together
            
            var picMarginX = 0.97f;
            // The picture is square, as tall as the height left after targetHeight but never wider
            // than 97% of the view.
            var picWidth = MathHelper.Min(BoundingBox.Height - targetHeight, BoundingBox.Width * picMarginX);

            //set pic box
            pic.BoundingBox.Size = new Vector2(picWidth);
            pic.BoundingBox.CenterX = BoundingBox.CenterX;
            pic.BoundingBox.Top = BoundingBox.Top;

            //calculate height left for words
            var heightLeft = BoundingBox.Bottom - pic.BoundingBox.Bottom;
            foreach (var word in words)
            {
                heightLeft -= word.BoundingBox.Height;
            }

            //assign seperation between words
            var wordSeperation = heightLeft / (words.Count + 1);
            for (int i = 0; i < words.Count; i++)
            {
                words[i].BoundingBox.CenterX = BoundingBox.CenterX;

                if (i == 0) words[i].BoundingBox.Top = pic.BoundingBox.Bottom + wordSeperation;
                else words[i].BoundingBox.Top = words[i - 1].BoundingBox.Bottom + wordSeperation;

                //word input expanded for easier interaction
                var wordInput = new BoundingBox(words[i].BoundingBox.Rectangle);
                wordInput.Width = BoundingBox.Width;
                wordInput.CenterX = words[i].BoundingBox.CenterX;
                // Each word's input area spans the full view width and grows by the gap minus 4,
                // centered on the word, so neighboring input areas stay 4 apart.
                wordInput.Height += wordSeperation-4;
                wordInput.CenterY = words[i].BoundingBox.CenterY;

                words[i].SetInputArea(wordInput.Rectangle);
            }
        }

        /// <summary>
        /// Orders words by the length of their ToString text, shortest first. Equal lengths compare
        /// as 0, so List.Sort may leave them in either order.
        /// </summary>
        int WordLengthComparison(Word word1, Word word2)
        {
            int length1, length2;

            length1 = word1.ToString().Length;
            length2 = word2.ToString().Length;

            if (length1 == length2) return 0;
            if (length1 > length2) return 1;

            else return -1;
        }
    }
}
