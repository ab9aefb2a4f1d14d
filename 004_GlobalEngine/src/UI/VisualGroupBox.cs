/*
 * Holds components and draws them through a sprite batch manager, clipped to its own bounds when
 * Crop is on. It caches which contents intersect its box. Moving or resizing the box only sets a
 * flag, and the cache is rebuilt at the next Update or Draw. Only cached visible elements receive
 * input or detector resets. Update and Draw walk a copy of Contents, so changes made during
 * iteration do not break enumeration.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace GlobalEngine.UI
{
    public class VisualGroupBox : GroupBox<IComponent>, IScrollBoxContent
    {
        public BoundingBox Viewport { get; set; }
        public bool Crop { get; set; }

        private readonly List<IComponent> _visibleContents = new List<IComponent>();
        private readonly ISpriteBatchManager _spriteBatchManager;
        private bool _flagRecalculateContainmentArea;

        public VisualGroupBox(ISpriteBatchManager spriteBatchManager)
        {
            _spriteBatchManager = spriteBatchManager;
            Crop = true;
            BoundingBox.PositionChanged += ElementAttributesChanged;
            BoundingBox.SizeChanged += ElementAttributesChanged;
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            CheckContainmentAreaFlag();
            // A copy is used so a component that alters Contents during its own Update does not
            // invalidate the loop.
            var contents = new List<IComponent>(Contents);
            foreach (var item in contents)
                item.Update(elapsedGameTime);
        }

        public virtual void Draw(Color tint)
        {
            CheckContainmentAreaFlag();

            // Crop is read once so Begin and End stay paired even if Crop changes while drawing.
            var crop = Crop;
            if (crop)
                _spriteBatchManager.Begin(
                    new Rectangle((int)BoundingBox.Left, (int)BoundingBox.Top, (int)BoundingBox.Width,
                                  (int)BoundingBox.Height));

            var contents = new List<IComponent>(Contents);
            foreach (var item in contents)
                item.Draw(tint);

            if (crop)
                _spriteBatchManager.End();
        }

        public void HandleInput()
        {
            // This uses the cache from the last recompute, which is refreshed only in Update or
            // Draw.
            foreach (var component in _visibleContents)
            {
                if (component is ITouchElement)
                    ((ITouchElement)component).HandleInput();
            }
        }

        public void ResetInputDetector()
        {
            foreach (var component in _visibleContents)
            {
                if (component is ITouchElement)
                    ((ITouchElement)component).InputDetector.Release();
            }
        }

        public List<IComponent> GetVisibleContents()
        {
            // A copy is returned so callers cannot alter the cache.
            return new List<IComponent>(_visibleContents);
        }

        private void ElementAttributesChanged(object sender, EventArgs e)
        {
            _flagRecalculateContainmentArea = true;
        }

        private void CheckContainmentAreaFlag()
        {
            if (_flagRecalculateContainmentArea)
            {
                ComputeVisibleElements();
                _flagRecalculateContainmentArea = false;
            }
        }

        private void ComputeVisibleElements()
        {
            _visibleContents.Clear();

            foreach (var element in Contents)
            {
                var elementRect = element.BoundingBox.Rectangle;
                // Any overlap counts, so partly shown elements are included.
                bool areaOverlaps = BoundingBox.Rectangle.Intersects(elementRect);

                if (areaOverlaps)
                    _visibleContents.Add(element);
            }
        }
    }
}
