/*
 * Stacks its contents top to bottom and centers each one horizontally in the box. Element sizes
 * are kept; only their top-left corners move. Every element is repositioned whenever the box is
 * resized or content is added or removed.
 */
using System;
using GlobalEngine.Base;

namespace GlobalEngine.UI
{
    public class VerticalGroupBox : VisualGroupBox
    {
        public VerticalGroupBox(ISpriteBatchManager spriteBatchManager)
            : base(spriteBatchManager)
        {
            BoundingBox.SizeChanged += (sender, args) =>
                                            {
                                                foreach (var visualGroupContent in Contents)
                                                    SetupElementSizeAndPosition(visualGroupContent);
                                            };

            ContentAdded += (sender, args) =>
                                {
                                    foreach (var visualGroupContent in Contents)
                                        SetupElementSizeAndPosition(visualGroupContent);
                                };
            ContentRemoved += (sender, args) =>
                                {
                                    foreach (var visualGroupContent in Contents)
                                        SetupElementSizeAndPosition(visualGroupContent);
                                };
        }

        /// <summary>
        /// The first element's top is the box top; every later element's top is the previous
        /// element's bottom. This is correct only when earlier elements are placed first, which the
        /// in-order loops guarantee.
        /// </summary>
        private void SetupElementSizeAndPosition(IComponent element)
        {
            // A scratch box is used so the element is moved only once, by the single TopLeft
            // assignment.
            var bb = new BoundingBox(element.BoundingBox.Rectangle);
            bb.Top = Contents.IndexOf(element) == 0
                         ? BoundingBox.Top
                         : Contents[Contents.IndexOf(element) - 1].BoundingBox.Bottom;
            bb.CenterX = BoundingBox.CenterX;
            element.BoundingBox.TopLeft = bb.TopLeft;
        }
    }
}
