/*
 * Draws a scroll indicator for a `ScrollBox`. Its height is the visible fraction of the content
 * and its offset is how far the content has scrolled. Layout runs on changes to this box's size,
 * the scroll box's size, the content's position and size, and every frame while the scroll box is
 * not idle. Each layout makes the indicator fully opaque again and, when fading is enabled,
 * restarts a hold timer. The timer's callback installs a modifier that takes `_scrollerAlpha` to
 * 0, and `_modifiersManager` is locked because that callback runs off the game thread.
 */
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.UI.ScrollBoxUtilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using GlobalEngine.ModifierUtils;
using GlobalEngine.Modifiers;
using System.Threading;
using Microsoft.Xna.Framework.Input.Touch;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace GlobalEngine.UI
{
    public class Scroll : IComponent
    {
        public BoundingBox BoundingBox { get; private set; }
        private bool FadeOutEnabled { get; set; }

        #region Fields
        private readonly ScrollBox _scrollBox;
        private IComponent _scrollBoxContent;
        private readonly IComponent _scroller;
        #endregion
        #region Constructors
        public Scroll(ScrollBox scrollBox) : this(scrollBox, Color.White) { }

        public Scroll(ScrollBox scrollBox, Color color)
            : this(scrollBox, VisualHelper.Instance.GetTexture(color))
        {
        }
        #endregion

        /// <summary>
        /// The scroller is parented to this box with position sync, so moving the bar moves the
        /// indicator. The constructor ends by following the scroll box's current content.
        /// </summary>
        public Scroll(ScrollBox scrollBox, IComponent scroller)
        {
            BoundingBox = new BoundingBox();

            _scrollBox = scrollBox;
            _scroller = scroller;

            _scroller.BoundingBox.SetParent(this, ParentSyncType.Position);

            BoundingBox.SizeChanged +=
                (sender, args) =>
                    {
                        LayoutScroller();
                    };

            scrollBox.BoundingBox.SizeChanged +=
                (sender, args) =>
                    {
                        LayoutScroller();
                    };

            scrollBox.ContentChanged +=
                (sender, args) =>
                    {
                        UnfollowContent();
                        FollowContent(_scrollBox.Content);
                    };

            FollowContent(_scrollBox.Content);
        }

        #region Update and Draw
        private readonly ModifiersManager _modifiersManager = new ModifiersManager();

        public void Update(TimeSpan elapsedGameTime)
        {
            lock (_modifiersManager)
                _modifiersManager.Update(elapsedGameTime);

            _scroller.Update(elapsedGameTime);
            // Layout runs every frame while scrolling and once more on the first idle frame, so
            // the indicator settles at the final position.
            if (_scrollBox.State != ScrollBoxState.Idle)
            {
                LayoutScroller();
                _updateScrollOneFinalTime = true;
            }
            else
            {
                if (_updateScrollOneFinalTime)
                {
                    LayoutScroller();
                    _updateScrollOneFinalTime = false;
                }
            }
        }

        private float _scrollerAlpha = 1f;

        /// <summary>
        /// Alpha scales the tint, and a fully faded indicator is not drawn at all.
        /// </summary>
        public void Draw(Color tint)
        {
            if (_scrollerAlpha > 0)
                _scroller.Draw(tint * _scrollerAlpha);
        }
        #endregion

        #region Fading
        public void EnableFadeOut(TimeSpan holdDuration, TimeSpan fadeOutDuration)
        {
            _holdDuration = holdDuration;
            _fadeOutDuration = fadeOutDuration;
            FadeOutEnabled = true;
        }

        public void DisableFadeOut()
        {
            FadeOutEnabled = false;
            ResetFadeOut();
        }

        /// <summary>
        /// Runs on a thread-pool thread from the Timer, so the modifiers that Update uses on the
        /// game thread are changed under the same lock.
        /// </summary>
        private void StartFadeOut(object state)
        {
            lock (_modifiersManager)
            {
                if (_timer != null)
                    _timer.Dispose();

                _modifiersManager.Clear();
                // Clearing first discards any fade already running before a new one takes
                // `_scrollerAlpha` to 0 over `_fadeOutDuration` through the getter and setter
                // pair.
                _modifiersManager.AddComEffect(new NumericModifierF(
                    new Ref<float>(
                    () =>
                    _scrollerAlpha,
                    f =>
                    {
                        _scrollerAlpha = f;
                    }),
                    0, _fadeOutDuration));
            }
        }

        private void ResetFadeOut()
        {
            lock (_modifiersManager)
            {
                _modifiersManager.Clear();
                _scrollerAlpha = 1f;
                // A pending timer is stopped even when fading has been disabled.
                if (_timer != null)
                    _timer.Dispose();
                if (FadeOutEnabled)
                {
                    // With a period of `int.MaxValue` ms the first callback is the only one that
                    // matters, and `StartFadeOut` disposes the timer.
                    _timer = new Timer(StartFadeOut, null, (int)_holdDuration.TotalMilliseconds, int.MaxValue);
                }
            }
        }
        #endregion

        #region Efficient Scroll
        private void LayoutScroller()
        {
            if (_scrollBox.Content == null)
                return;

            _scroller.BoundingBox.Width = BoundingBox.Width;
            var contentBoundingBox = _scrollBox.Content.BoundingBox;
            // Content with near-zero height would divide by zero below, so the indicator just
            // fills the bar.
            if (Math.Abs(contentBoundingBox.Height - 0) < 0.1f)
            {
                _scroller.BoundingBox.Height = BoundingBox.Height;
                _scroller.BoundingBox.TopLeft = BoundingBox.TopLeft;
                return;
            }

            // The indicator height is the visible share clamped to 0..1. With a scroll box 100
            // high, content 400 high and a bar 200 high, it is 200 * 0.25 = 50. Content scrolled
            // 100 up gives `desiredY` = 0.25 and a top 50 below the bar's top.
            _scroller.BoundingBox.Height = BoundingBox.Height *
                                           MathHelper.Clamp(_scrollBox.BoundingBox.Height / contentBoundingBox.Height,
                                                            0, 1);

            float desiredY = (_scrollBox.BoundingBox.Top - contentBoundingBox.Top)/contentBoundingBox.Height;

            _scroller.BoundingBox.Top = BoundingBox.Top + BoundingBox.Height*desiredY;
            _scroller.BoundingBox.CenterX = BoundingBox.CenterX;

            // When the content is dragged past either end, the indicator is shortened by the
            // overshoot but not below its width, then pinned to that end of the bar.
            if (_scroller.BoundingBox.Top < BoundingBox.Top)
            {
                float pullDownAmount = BoundingBox.Top - _scroller.BoundingBox.Top;
                _scroller.BoundingBox.Height = Math.Max(_scroller.BoundingBox.Height - pullDownAmount,
                                                        _scroller.BoundingBox.Width);
                _scroller.BoundingBox.Top = BoundingBox.Top;
            }
            else if (_scroller.BoundingBox.Bottom > BoundingBox.Bottom)
            {
                float moveUpAmount = _scroller.BoundingBox.Bottom - BoundingBox.Bottom;
                _scroller.BoundingBox.Height = Math.Max(_scroller.BoundingBox.Height - moveUpAmount,
                                                        _scroller.BoundingBox.Width);
                _scroller.BoundingBox.Bottom = BoundingBox.Bottom;
            }

            // Every layout, and so every frame of scrolling, shows the indicator again and
            // restarts the hold period, so fading begins only after movement stops.
            ResetFadeOut();
        }
        #endregion

        #region Private Helpers
        private void FollowContent(IComponent content)
        {
            UnfollowContent();
            _scrollBoxContent = content;
            if (_scrollBoxContent == null)
                return;

            _scrollBoxContent.BoundingBox.PositionChanged += ScrollBoxContentPropertiesChanged;
            _scrollBoxContent.BoundingBox.SizeChanged += ScrollBoxContentPropertiesChanged;

            LayoutScroller();

            // Runs after `LayoutScroller`, which has just set alpha to 1, so idle content that
            // fits entirely starts with the indicator hidden.
            if (FadeOutEnabled && _scrollBox.State == ScrollBoxState.Idle && _scrollBox.Content.BoundingBox.Height <= _scrollBox.BoundingBox.Height)
                _scrollerAlpha = 0;
        }

        private void ScrollBoxContentPropertiesChanged(object sender, EventArgs eventArgs)
        {
            LayoutScroller();
        }

        private void UnfollowContent()
        {
            if (_scrollBoxContent == null)
                return;

            _scrollBoxContent.BoundingBox.PositionChanged -= ScrollBoxContentPropertiesChanged;
            _scrollBoxContent.BoundingBox.SizeChanged -= ScrollBoxContentPropertiesChanged;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set while the scroll box is busy, so that `Update` runs one more layout after it becomes
        /// idle.
        /// </summary>
        private bool _updateScrollOneFinalTime;

        private TimeSpan _holdDuration;
        private TimeSpan _fadeOutDuration;

        private System.Threading.Timer _timer;

        #endregion
    }
}
