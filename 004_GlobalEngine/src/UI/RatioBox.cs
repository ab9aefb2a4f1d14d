/*
 * Keeps one component at a set aspect ratio inside a box that can be resized. The ratio is read
 * once at construction, from IAspectRatio if the content has it or from the content's size at that
 * moment otherwise. Every later change to the box's size or position fits the content to the box
 * again and centres it. Update and Draw pass straight to the content.
 */
using System;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI
{
    /// <summary>
    /// Holds a component at the largest size with its own proportions that fits this box,
    /// centred in it.
    /// </summary>
    public class RatioBox : IComponent
    {
        private readonly IComponent _content;
        private readonly Vector2 _ratio;

        public BoundingBox BoundingBox { get; private set; }

        public RatioBox(IComponent content)
        {
            _content = content;
            var aspectRatio = content as IAspectRatio;
            // Because the ratio is read only here, a later change to the content's own size or
            // aspect does not change how it is fitted.
            _ratio = aspectRatio != null ? aspectRatio.AspectRatio : content.BoundingBox.Size;
            BoundingBox = new BoundingBox();
            BoundingBox.SizeChanged += (sender, args) => Layout();
            // A move also runs Layout, so the content stays centred when the box is moved without
            // being resized.
            BoundingBox.PositionChanged += (sender, args) => Layout();
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _content.Update(elapsedGameTime);
        }

        public void Draw(Color tint)
        {
            _content.Draw(tint);
        }

        private void Layout()
        {
            _content.BoundingBox.Size = LayoutHelper.FitIntoRespectRatio(_ratio, BoundingBox.Size);
            _content.BoundingBox.Center = BoundingBox.Center;
        }
    }
}
