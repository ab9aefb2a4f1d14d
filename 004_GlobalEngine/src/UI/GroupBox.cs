/*
 * Groups bounded elements so they behave as one rectangle that always encloses them. Adding an
 * element makes its box follow the group's position, recomputes the group rectangle as the union
 * of its members, and subscribes to the member's size and relative-position changes. A member
 * growing or moving past the current bounds triggers another recalculation. Removing or clearing
 * detaches members and recomputes the area. The shared `_recalculatingArea` flag stops the
 * recalculation from re-entering itself through the change events it raises on members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using Microsoft.Xna.Framework.Input.Touch;

namespace GlobalEngine.UI
{
    public class GroupBox<T> : IBounded where T : IBounded
    {
        public BoundingBox BoundingBox { get; private set; }

        #region Events
        public event EventHandler<ElementsEventArgs<T>> ContentAdded;
        public event EventHandler<ElementsEventArgs<T>> ContentRemoved;
        #endregion
        protected List<T> Contents { get; private set; }

        public GroupBox()
        {
            BoundingBox = new BoundingBox();
            Contents = new List<T>();
        }

        #region Methods
        /// <summary>
        /// Elements already in the group are skipped, so `newElements` holds only real additions
        /// and each handler is subscribed once per element.
        /// </summary>
        public void AddElements(params T[] elements)
        {
            var newElements = new List<T>(elements.Count());
            foreach (var element in elements)
            {
                if (!Contents.Contains(element))
                {
                    element.BoundingBox.SetParent(this, ParentSyncType.Position);
                    Contents.Add(element);
                    newElements.Add(element);
                }
            }

            CalculateContainmentArea();

            // Handlers are attached only after the area has been computed, so the re-parenting
            // inside `CalculateContainmentArea` is not reported back for the new elements.
            foreach (var newItem in newElements)
            {
                newItem.BoundingBox.SizeChanged += ElementBoundingBoxOnSizeChanged;
                newItem.BoundingBox.PositionRelativeChanged += ElementBoundingBoxOnSizeChanged;
            }

            // The event is raised even when every element was already present, in which case its
            // list is empty.
            if (ContentAdded != null)
                ContentAdded(this, new ElementsEventArgs<T>(newElements));
        }

        public void AddElements(IEnumerable<T> elements)
        {
            AddElements(elements.ToArray());
        }

        /// <summary>
        /// Handlers are removed before the element's parent is cleared, so detaching it cannot call
        /// back into this group.
        /// </summary>
        public void RemoveElement(params T[] elements)
        {
            var removedElements = new List<T>(elements.Count());
            foreach (var element in elements)
            {
                if (Contents.Contains(element))
                {
                    element.BoundingBox.SizeChanged -= ElementBoundingBoxOnSizeChanged;
                    element.BoundingBox.PositionRelativeChanged -= ElementBoundingBoxOnSizeChanged;
                    element.BoundingBox.SetParentToNull();
                    Contents.Remove(element);
                    removedElements.Add(element);
                }
            }

            CalculateContainmentArea();

            if (ContentRemoved != null)
                ContentRemoved(this, new ElementsEventArgs<T>(removedElements));
        }

        public void Clear()
        {
            // Iterates over a copy because `RemoveElement` changes `Contents`, and
            // `ContentRemoved` is raised once for each element.
            var contents = new List<T>(Contents);
            foreach (var container in contents)
                RemoveElement(container);
        }

        public List<T> GetAllContents()
        {
            return new List<T>(Contents);
        }

        #endregion

        #region Private Helpers

        private bool _recalculatingArea;
        private void CalculateContainmentArea()
        {
            // Setting parents and the rectangle below raises member events that reach
            // `ElementBoundingBoxOnSizeChanged`; this flag makes those nested calls return at
            // once.
            if (_recalculatingArea)
                return;

            _recalculatingArea = true;
            if (Contents.Count > 0)
            {
                var children = new List<IBounded>();
                foreach (var content in Contents)
                {
                    var currentContained = (IBounded) content;
                    // Members are detached before the group rectangle is assigned, so the position
                    // sync does not drag them while the union is applied; they are re-attached
                    // right after.
                    currentContained.BoundingBox.SetParentToNull();
                    children.Add(currentContained);
                }
                BoundingBox.Rectangle = LayoutHelper.GetCombinedRectF(children);

                foreach (var content in Contents)
                {
                    var currentContainedComponent = (IBounded) content;
                    currentContainedComponent.BoundingBox.SetParent(BoundingBox, ParentSyncType.Position);
                }
            }
            else
            {
                // With no members only the size drops to zero; the position is left where it was.
                BoundingBox.Width = BoundingBox.Height = 0;
            }
            _recalculatingArea = false;
        }

        #endregion

        #region Event Handlers
        private void ElementBoundingBoxOnSizeChanged(object sender, EventArgs eventArgs)
        {
            if (_recalculatingArea)
                return;

            var changedObject = sender as IBounded;
            if (changedObject == null)
                return;

            var currentBox = changedObject.BoundingBox;

            // Only a member reaching outside the current bounds forces a recalculation, so the
            // group grows or shifts but never shrinks when a member gets smaller.
            if (currentBox.Left < BoundingBox.Left || currentBox.Top < BoundingBox.Top ||
               currentBox.Right > BoundingBox.Right || currentBox.Bottom > BoundingBox.Bottom)
            {
                CalculateContainmentArea();
            }
        }
        #endregion
    }
}
