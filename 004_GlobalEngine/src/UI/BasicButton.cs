/*
 * Draws and drives a touch button made of an optional background, pressed background and icon,
 * each parented to the button. Touches are found by an InputDetector hosted on InputDetectionArea,
 * a box parented to the button's box, with the button as event sender. Visibility and enabled
 * state are combined into the detector's IsEnabled, so hiding or disabling the button ends a press
 * in progress. The owner calls Update, HandleInput and Draw; Draw shows the pressed look while the
 * detector reports IsPressed or the button is disabled.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI
{
    public class BasicButton : ITouchElement, IComponentInputHandler
    {
        public BasicButton(InputManager inputManager, IComponent background)
            : this(inputManager, background,null,1f)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicButton"/> class.
        /// </summary>
        public BasicButton(InputManager inputManager, IComponent background, IComponent icon, float iconScale)
            : this(inputManager)
        {
            Background = background;
            SetIcon(icon, iconScale);
        }

        public BasicButton(InputManager inputManager)
        {
            InputManager = inputManager;

            // Starts at 20 by 20 until a caller resizes it.
            BoundingBox = new BoundingBox(0,0,20,20);
            InputDetectionArea = new BoundingBox();
            // Synced in position and size with the button box until SetCustomInputArea re-parents
            // it with position only.
            InputDetectionArea.SetParent(BoundingBox, ParentSyncType.Position, ParentSyncType.Size);


            // Passing this as source makes the detector's events arrive with the button as sender.
            InputDetector = new InputDetector(InputDetectionArea, inputManager, this);

            // Resizing the button refits and recenters the icon.
            BoundingBox.SizeChanged += (sender, args) =>
            {
                if (Icon != null)
                {
                    SetupIconPosSize(Icon, IconScale);
                }
            };

        }


        public BoundingBox BoundingBox {get; private set; }

        public InputDetector InputDetector { get; protected set; }
        public BoundingBox InputDetectionArea {get; private set;}

        /// <summary>
        /// Mixed into the draw tint while pressed or disabled.
        /// </summary>
        public Color TintPressed = Color.Gray;

        private bool _isVisible = true;
        public virtual bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                // The detector is enabled only while the button is both visible and enabled;
                // turning it off sends it back to idle.
                InputDetector.IsEnabled = IsVisible && IsEnabled;

                if (VisibilityChanged != null)
                {
                    VisibilityChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibilityChanged;

        private bool _isEnabled = true;
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    InputDetector.IsEnabled = IsVisible && IsEnabled;

                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler EnabledChanged;

        protected InputManager InputManager { get; private set; }

        public IComponent Icon { get; private set; }

        private IComponent _background;

        public IComponent Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    if (_background != null)
                    {
                        // Unparent the old background before replacing it.
                        _background.BoundingBox.SetParentToNull();
                    }

                    _background = value;


                    if (_background != null)
                    {
                        // Copying the button's rectangle before parenting aligns the new
                        // background at once, without waiting for a size change.
                        _background.BoundingBox.Rectangle = BoundingBox.Rectangle;
                        _background.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);
                    }
                }
            }
        }

        private IComponent _backgroundPressed;

        public IComponent BackgroundPressed
        {
            get { return _backgroundPressed; }
            set
            {
                if (_backgroundPressed != value)
                {
                    if (_backgroundPressed != null)
                    {
                        _backgroundPressed.BoundingBox.SetParentToNull();
                    }

                    _backgroundPressed = value;


                    if (_backgroundPressed != null)
                    {
                        _backgroundPressed.BoundingBox.Rectangle = BoundingBox.Rectangle;
                        _backgroundPressed.BoundingBox.SetParent(this, ParentSyncType.Position, ParentSyncType.Size);
                    }
                }
            }
        }

        private float _iconScale;

        public float IconScale
        {
            get { return _iconScale; }
            set 
            {
                // With an icon present the new scale is applied at once; otherwise only the value
                // is kept.
                _iconScale = value;
                if (Icon != null)
                {
                    SetupIconPosSize(Icon, IconScale);
                }
            }
        }

        public virtual void Update(TimeSpan elapsedGameTime)
        {
            if (!IsVisible)
            {
                return;
            }

            if (Background != null)
            {
                Background.Update(elapsedGameTime);
            }

            if (BackgroundPressed != null)
            {
                BackgroundPressed.Update(elapsedGameTime);
            }

            if (Icon != null)
            {
                Icon.Update(elapsedGameTime);
            }
        }

        public virtual void Draw(Color tint)
        {
            if (!IsVisible)
            {
                return;
            }

            // The disabled look reuses the pressed look: the tint is mixed with TintPressed, and
            // BackgroundPressed is drawn if set, else Background.
            if (InputDetector.IsPressed || !IsEnabled)
            {
                tint = TintMixer.Mix(TintPressed, tint, TintMixMode.Smart);

                if (BackgroundPressed != null)
                {
                    BackgroundPressed.Draw(tint);
                }
                else if (Background != null)
                {
                    Background.Draw(tint);
                }
            }
            else if (Background != null)
            {
                Background.Draw(tint);
            }

            if (Icon != null)
            {
                // The icon gets the same, possibly mixed, tint.
                Icon.Draw(tint);
            }
        }

        public void HandleInput()
        {
            // Hidden or disabled buttons skip detection.
            if (!IsVisible)
            {
                return;
            }
            if (!IsEnabled)
            {
                return;
            }

            InputDetector.HandleInput();
        }

        public void SetIcon(IComponent icon)
        {
            SetIcon(icon, 1);
        }

        public void SetIcon(IComponent icon, float scale)
        {
            if (Icon != null)
            {
                Icon.BoundingBox.SetParentToNull();
            }
            // Icon is assigned before IconScale so the scale setter lays out the new icon;
            // parenting then syncs position only, so the fitted size stays.
            Icon = icon;
            IconScale = scale;
            if (Icon != null)
            {
                Icon.BoundingBox.SetParent(this, ParentSyncType.Position);
            }
        }

        public object Tag { get; set; }

        public void SetCustomInputArea(RectangleF inputArea)
        {
            // Only position is synced from here on, so the area keeps inputArea's size when the
            // button is resized.
            InputDetectionArea.SetParent(BoundingBox, ParentSyncType.Position);
            InputDetectionArea.Rectangle = inputArea;
        }

        private void SetupIconPosSize(IComponent iconCom, float scale)
        {
            var aspectRatioIconCom = iconCom as IAspectRatio;
            if (aspectRatioIconCom != null)
            {
                // Icons with an aspect ratio are fitted inside the button with that ratio kept,
                // then scaled; scale 0.5 gives half the fitted size.
                iconCom.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(aspectRatioIconCom.AspectRatio, BoundingBox.Size) * scale;

            }
            else
            {
                // Other icons are stretched to the button size times scale; a 100 by 40 button at
                // scale 0.5 gives 50 by 20.
                iconCom.BoundingBox.Size = BoundingBox.Size * scale;
            }

            // Centering comes after sizing, so the resized icon sits on the button's center.
            iconCom.BoundingBox.Center = BoundingBox.Center;
        }
    }
}
