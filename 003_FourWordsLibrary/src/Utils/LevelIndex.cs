/*
 * Shows the level number as text centred on a background texture. The background's box follows
 * this component's position and size. The label follows the background's position, and after each
 * resize it is sized and centred within the background by Layout. Setting Index only rewrites the
 * label text.
 */
using System;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Utils
{
    public class LevelIndex : IComponent
    {
        private readonly Texture _levelCounterBkgrnd;
        private readonly TextLabel _levelCounterLabel;

        public BoundingBox BoundingBox { get; private set; }

        public int Index
        {
            set { _levelCounterLabel.Text = value.ToString(); }
        }

        public LevelIndex(AssetManager assetManager, SpriteBatch spriteBatch)
        {
            BoundingBox = new BoundingBox();

            _levelCounterBkgrnd = new Texture(assetManager.LoadKey<Texture2D>("LevelIndex"), spriteBatch);
            // Syncs both position and size, so the background always covers this component's box.
            _levelCounterBkgrnd.BoundingBox.SetParent(this, ParentSyncType.PositionOnly, ParentSyncType.SizeOnly);

            _levelCounterLabel = new TextLabel(assetManager.LoadKey<SpriteFont>("RegularFont"), spriteBatch);
            // A centred origin keeps the label aligned on the point that Layout sets as its
            // Center.
            _levelCounterLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);
            _levelCounterLabel.BoundingBox.SetParent(_levelCounterBkgrnd, ParentSyncType.PositionOnly);

            // Layout is not called here, so the label gets its size only after the first size
            // change of this component.
            BoundingBox.SizeChanged += (sender, args) => Layout();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _levelCounterBkgrnd.Update(elapsedGameTime);
            _levelCounterLabel.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            _levelCounterBkgrnd.Draw(tint);
            _levelCounterLabel.Draw(tint);
        }

        private void Layout()
        {
            // A 100x40 background gives a 75x30 label, leaving a margin on each side once centred.
            _levelCounterLabel.BoundingBox.Size = _levelCounterBkgrnd.BoundingBox.Size * 0.75f;
            _levelCounterLabel.BoundingBox.Center = _levelCounterBkgrnd.BoundingBox.Center;
        }
    }
}
