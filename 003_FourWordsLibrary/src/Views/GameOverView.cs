/*
 * Builds the final screen shown once every level is done: an InfoView with a congratulations
 * header, the level total and a button that plays a click and exits the host screen, plus a
 * message image and an optional woohoo button. The constructor wires the click handlers, runs the
 * first layout and plays the game-over sound. WoohooBtnEnabled controls the layout and whether the
 * woohoo button is updated, drawn and given input. Changing it raises WoohooEnabledChanged, which
 * runs Layout again.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using FourWordsLibrary.Utils;
using GlobalEngine.ScreenUtils;
using GlobalEngine.AssetUtils;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework.Audio;
using GlobalEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GlobalEngine.Helpers;
using FourWordsLibrary.Model;
using GlobalEngine.VarStorageUtils;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWordsLibrary.Views
{
    public class GameOverView : IComponentInputHandler
    {
        public BoundingBox BoundingBox { get { return Screen.BoundingBox; } }
        public Screen Screen { get; private set; }

        public event EventHandler WoohooBtnClicked;
        public event EventHandler WoohooEnabledChanged;

        readonly InfoView _infoView;
        readonly Texture _msg;
        readonly BasicButton _woohooBtn;
        readonly SoundEffect _click;
        Vector2 _woohooTexSize;

        bool _woohooBtnEnabled = true;
        /// <summary>
        /// Setting the same value does nothing; only a real change raises WoohooEnabledChanged,
        /// which runs Layout again through the constructor's subscription.
        /// </summary>
        public bool WoohooBtnEnabled
        {
            get { return _woohooBtnEnabled; }
            set 
            {
                if (_woohooBtnEnabled != value)
                {
                    _woohooBtnEnabled = value;
                    if (WoohooEnabledChanged != null) WoohooEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        public GameOverView(Screen hostScreen, AssetManager assetManager, InputManager inputManager, PackManager packManager)
        {
            Screen = hostScreen;
            _click = assetManager.LoadKey<SoundEffect>("Click");

            //info view
            _infoView = new InfoView(BoundingBox.Rectangle, inputManager, assetManager, Screen.SpriteBatch);
            _infoView.Btn.InputDetector.Clicked += (sender, args) => 
            {
                SoundManager.Instance.PlayEffect(_click);
                Screen.Exit(true, true);
            };
            _infoView.BtnText.Text = "YEAH!";
            _infoView.BtnText.Tint = Consts.Get<Color>("LightBlack");
            _infoView.Header.Text = "CONGRATULATIONS!";
            _infoView.SubHeader.Text = "You finished all " + packManager.TotalLevels + " levels.";
            _infoView.Initialize(null);

            //msg img
            _msg = new Texture(assetManager.LoadKey<Texture2D>("GameOverMsg"), hostScreen.SpriteBatch);

            //woohoo btn
            var woohooBtnImg = new Texture(assetManager.LoadKey<Texture2D>("WoohooBtn"), hostScreen.SpriteBatch);
            // The texture size is kept so that Layout can work out the button width from its
            // aspect ratio at whatever height it is given later.
            _woohooTexSize = woohooBtnImg.TextureSize;
            _woohooBtn = new BasicButton(inputManager, woohooBtnImg);
            _woohooBtn.InputDetector.Clicked += (sender, args) =>
            {
                // With no subscriber the click is ignored entirely, including the sound.
                if (WoohooBtnClicked != null)
                {
                    SoundManager.Instance.PlayEffect(_click);
                    WoohooBtnClicked(this, EventArgs.Empty);
                }
            };

            //layout
            Layout();
            // This is subscribed after the first Layout call, so toggling WoohooBtnEnabled later
            // switches the message between the two layouts.
            WoohooEnabledChanged += (sender, args) => Layout();

            //play sound
            SoundManager.Instance.PlayEffect(assetManager.LoadKey<SoundEffect>("GameOver"));
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _infoView.Update(elapsedGameTime);
            _msg.Update(elapsedGameTime);
            // A disabled woohoo button is skipped here, in Draw and in HandleInput alike.
            if (WoohooBtnEnabled) _woohooBtn.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            _infoView.Draw(tint);
            _msg.Draw(tint);
            if (WoohooBtnEnabled) _woohooBtn.Draw(tint);
        }

        public void HandleInput()
        {
            _infoView.Btn.HandleInput();
            if (WoohooBtnEnabled) _woohooBtn.HandleInput();
        }

        void Layout()
        {
            // Layout works inside the info view's middle area, narrowed to 90% around its own
            // center: width 500 centered at 300 becomes width 450, still centered at 300.
            var midArea = new BoundingBox(_infoView.MidArea);
            var midX = midArea.CenterX;
            midArea.Width *= 0.9f;
            midArea.CenterX = midX;
            if (WoohooBtnEnabled)
            {
                // The woohoo button takes the info button's height and gets its width from the
                // texture ratio. It sits a quarter of its own height above the area's bottom.
                _woohooBtn.BoundingBox.Height = _infoView.Btn.BoundingBox.Height;
                _woohooBtn.BoundingBox.Width = LayoutHelper.GetWidthRespectRatio(_woohooTexSize, _woohooBtn.BoundingBox.Height);
                _woohooBtn.BoundingBox.CenterX = midArea.CenterX;
                var btnMargin = _woohooBtn.BoundingBox.Height * 0.25f;
                _woohooBtn.BoundingBox.Bottom = midArea.Bottom - btnMargin;
                var msgArea = midArea;
                msgArea.Height -= _woohooBtn.BoundingBox.Height + 2 * btnMargin;
                // The message is sized to the whole area. Its center is then moved halfway between
                // the area's top and the margin above the button: area top 100, button top 400 and
                // margin 10 give CenterY 100 + (400 - 10 - 100) / 2 = 245.
                _msg.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(_msg.TextureSize, midArea.Size);
                _msg.BoundingBox.Center = midArea.Center;
                _msg.BoundingBox.CenterY = midArea.Top + (_woohooBtn.BoundingBox.Top - btnMargin - midArea.Top) / 2;
            }
            else
            {
                // Without the button, the message fits and centers in the narrowed area.
                _msg.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(_msg.TextureSize, midArea.Size);
                _msg.BoundingBox.Center = midArea.Center;
            }
        }
    }
}
