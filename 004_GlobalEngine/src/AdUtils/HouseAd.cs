/*
 * Wraps a component as an ad that can be updated, drawn, positioned and resized, and turns clicks
 * on that component into its Clicked event plus a caller-supplied callback. An InputDetector bound
 * to the wrapped component tracks presses, so HandleInput must run each frame for clicks and the
 * pressed tint to register. Size and position go straight through the component's bounding box.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
namespace GlobalEngine.AdUtils
{
    public class HouseAd: IAdComponent
    {
        private readonly IComponent _houseAd;
        private readonly InputDetector _inputDetector;

        /// <summary>
        /// The getter truncates the float size, so a 120.7 by 50.2 box reads as 120 by 50.
        /// </summary>
        public Int2 Size { get
        {
            return new Int2((int)_houseAd.BoundingBox.Size.X,
                            (int)_houseAd.BoundingBox.Size.Y);
        } 
        set
        {
            _houseAd.BoundingBox.Size = value;
        }}
        #region Events
        public event EventHandler AdRecieved;
        public event EventHandler AdFailed;
        public event EventHandler Clicked;

        #endregion
        public HouseAd( IComponent ad,
                        Action adClicked, 
                        InputManager inputManager)
        {
         
            _houseAd = ad;
            _inputDetector = new InputDetector(_houseAd, inputManager);
            // Clicked fires before adClicked, and adClicked runs even when nothing subscribes to
            // Clicked.
            _inputDetector.Clicked += (sender, args) =>
                {
                    if (Clicked != null)
                        Clicked(this, EventArgs.Empty);
                    adClicked();
                };
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _houseAd.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            // The caller's tint is darkened to gray while held.
            _houseAd.Draw(_inputDetector.IsPressed ? new Color(tint.ToVector4() * Color.Gray.ToVector4()) : tint);
        }

        public void Enable()
        {
            
        }
        public void Disable()
        {
            
        }

        public void SetTopLeftPos(Int2 topLeft)
        {
            _houseAd.BoundingBox.TopLeft = topLeft;
        }

        public void HandleInput()
        {
            _inputDetector.HandleInput();
        }

        public void SetMaxSize(float width, float height)
        {
            
            // The box size is replaced by whatever LayoutHelper returns for the current size and
            // the width and height limits.
            _houseAd.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(_houseAd.BoundingBox.Size,
                                                                         new Vector2(width, height));
        }
    }
}
