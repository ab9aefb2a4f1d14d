/*
 * Subclasses register ads through AddAd. Only the active ad receives placement, enable and
 * disable, input, update and draw calls; other ads in the list are not called here. Enable and
 * Disable raise ActiveAdChanged even when no ad has been added.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GlobalEngine.AdUtils
{
    /// <summary>
    /// Shows one of its ads while enabled; the first ad added is the active one. A tap on the ad
    /// plays the click.
    /// </summary>
    public abstract class AdControl
    {
        private readonly SoundEffect _click;
        private readonly List<IAdComponent> _ads = new List<IAdComponent>();
        /// <summary>
        /// Set only by the first AddAd, while it is still null, and never replaced afterwards in
        /// this class.
        /// </summary>
        private IAdComponent _activeAd;
        private bool _enabled;

        public event EventHandler ActiveAdChanged;

        /// <summary>
        /// True while enabled with an ad to show.
        /// </summary>
        public bool IsActive
        {
            get { return _enabled && _activeAd != null; }
        }

        public Int2 Size
        {
            // Int2.Zero until the first ad is added.
            get { return _activeAd == null ? Int2.Zero : _activeAd.Size; }
        }

        protected AdControl(SoundEffect click)
        {
            _click = click;
        }

        protected void AddAd(IAdComponent ad)
        {
            _ads.Add(ad);
            // Every added ad gets the click sound, not only the active one; SoundManager skips it
            // when _click is null or the volume is 0.
            ad.Clicked += (sender, args) => SoundManager.Instance.PlayEffect(_click);
            if (_activeAd == null)
                _activeAd = ad;
        }

        public void SetAdTopLeftPos(Int2 topLeft)
        {
            if (_activeAd != null)
                _activeAd.SetTopLeftPos(topLeft);
        }

        public void Enable()
        {
            _enabled = true;
            if (_activeAd != null)
                _activeAd.Enable();
            // Raised even with no ad, and after the ad's own Enable, so listeners already read the
            // new IsActive.
            if (ActiveAdChanged != null) ActiveAdChanged(this, EventArgs.Empty);
        }

        public void Disable()
        {
            _enabled = false;
            if (_activeAd != null)
                _activeAd.Disable();
            if (ActiveAdChanged != null) ActiveAdChanged(this, EventArgs.Empty);
        }

        public void HandleInput()
        {
            if (IsActive)
                _activeAd.HandleInput();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            if (IsActive)
                _activeAd.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            if (IsActive)
                _activeAd.Draw(tint);
        }
    }
}
