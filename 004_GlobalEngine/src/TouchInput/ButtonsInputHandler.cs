/*
 * Lays a row of invisible hit areas over a set of visible touch elements, so that touches in the
 * gaps between them still reach the nearest one. Each visible element gets an invisible
 * BasicButton in a one-row grid, and the invisible button's press, click and release are forwarded
 * to that element. Pressing one invisible button releases the others. When AllowsSwiping is on, a
 * full-area detector watches drags and presses the button under the finger if none is pressed.
 * HandleInput polls that detector before it polls the buttons.
 */
using System;
using System.Collections.Generic;
using GlobalEngine.Base;
using GlobalEngine.UI;

namespace GlobalEngine.TouchInput
{
    /// <summary>
    /// A generic input handler for a combination of buttons. This allows a user to slide between buttons.
    /// </summary>
    public class ButtonsInputHandler : IInputHandler, IBounded
    {
        public BoundingBox BoundingBox { get; private set; }

        /// <summary>
        /// Set to true if the user should be able to enter a button innput state by dragging across the buttons.
        /// </summary>
        public bool AllowsSwiping { get; set; }

        /// <remarks>
        /// Optional.
        /// </remarks> 
        private readonly InputDetector _fullAreaInputDetector;

        /// <summary>
        /// The caller's elements in the order given, which is also their column order in the grid.
        /// </summary>
        private readonly List<ITouchElement> _visiblebuttons;
        /// <summary>
        /// One invisible button for each visible element, at the same index; these are the buttons
        /// that get polled for touches.
        /// </summary>
        private readonly List<ITouchElement> _invisibleBtns; 

        ///<param name="inputArea"> The region on which to be listening to recieve touch inputs.</param>
        public ButtonsInputHandler(RectangleF inputArea, InputManager inputManager, params ITouchElement[] buttons)
        {
            // Set first because GetWidth reads its left and right edges while the grid is built.
            BoundingBox = new BoundingBox(inputArea);

            _fullAreaInputDetector = new InputDetector(this, inputManager);
            _visiblebuttons = new List<ITouchElement>(buttons);
            _invisibleBtns = new List<ITouchElement>(_visiblebuttons.Count);
            
            // One row with one column for each element, covering the whole input area.
            var grid = new Grid(new Int2(1, _visiblebuttons.Count), BoundingBox.Rectangle);
            for (int i = 0; i < _visiblebuttons.Count; i++)
            {
                int iCopy = i;//for closure
                grid.SetFixed(GridAcess.Column, i, GetWidth(_visiblebuttons[i]));
                //Make an invisible button
                var btn = new BasicButton(inputManager);
                // Passes on the touch's finger id so the visible element follows the same finger.
                btn.InputDetector.Pressed += (sender, touch) => _visiblebuttons[iCopy].InputDetector.Press(touch.Location.Id);
                btn.InputDetector.Clicked += (sender, touch) => _visiblebuttons[iCopy].InputDetector.Click(touch.Location);
                btn.InputDetector.Released += (sender, args) => _visiblebuttons[iCopy].InputDetector.Release();
                _invisibleBtns.Add(btn);
                //Add it to the grid
                grid.AddElement(btn, new Int2(0, i), HorizentalAlign.Stretch, VerticalAlign.Stretch);
            }

            _fullAreaInputDetector.Dragged += (sender, gesture) =>
            {
                bool shouldStop = true;
                ITouchElement colorToSelect = null;
                // Stops at the first pressed button. Otherwise it keeps the last button whose box
                // contains the drag point.
                foreach (ITouchElement colorButton in _invisibleBtns)
                {
                    if (colorButton.InputDetector.IsPressed)
                    {
                        shouldStop = false;
                        break;
                    }
                    if (colorButton.BoundingBox.PointIsWithin(gesture.Gesture.Position))
                    {
                        colorToSelect = colorButton;
                    }
                }
                // So a drag changes the selection only while no button is pressed. All buttons are
                // released before the one under the finger is pressed with the full-area
                // detector's finger.
                if (shouldStop && colorToSelect != null)
                {
                    foreach (ITouchElement t in _invisibleBtns)
                    {
                        t.InputDetector.Release();
                    }
                    colorToSelect.InputDetector.Press(_fullAreaInputDetector.PressedFingerId);
                }
            };
            foreach (ITouchElement colorButton in _invisibleBtns)
            {
                colorButton.InputDetector.IgnoreIsHandled = true;
                colorButton.InputDetector.PollAllFingers = true;
                ITouchElement colorButtonCopy = colorButton;
                // Whenever this button is pressed, every other invisible button is released.
                colorButton.InputDetector.Pressed += (sender, touch) =>
                {
                    foreach (ITouchElement container in _invisibleBtns)
                    {
                        if (container != colorButtonCopy)
                        {
                            container.InputDetector.Release();   
                        }
                    }
                };
            }
        }

        #region IInputHandler implementation
        public void HandleInput()
        {
            if (AllowsSwiping)
            {
                // Runs before the buttons are polled, so a drag can press a button in the same
                // call.
                _fullAreaInputDetector.HandleInput();
            }
            
            bool isHandled = false;//This should ideally not need to be here but I have an unresolved bug where this is called several times per event.
            foreach (ITouchElement colorButton in _invisibleBtns)
            {
                // Once a button becomes newly pressed, the remaining buttons are skipped for this
                // call.
                if (isHandled)
                    break;

                bool wasPressedBefore = colorButton.InputDetector.IsPressed;
                colorButton.HandleInput();
                if (!wasPressedBefore && colorButton.InputDetector.IsPressed)
                {
                    isHandled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Splits each gap at its midpoint and gives the outer buttons the handler's edges. For
        /// example, in an area from 0 to 120 with buttons spanning 0–40 and 60–100, the widths are
        /// 50 and 70. IndexOf finds only the first copy of a duplicated element.
        /// </summary>
        private float GetWidth(ITouchElement button)
        {
            int index = _visiblebuttons.IndexOf(button);
            float left;
            if (index == 0)
            {
                left = BoundingBox.Left;
            }
            else
            {
                left = (_visiblebuttons[index - 1].BoundingBox.Right + button.BoundingBox.Left) / 2f;
            }

            float right;
            if (index == _visiblebuttons.Count - 1)
            {
                right = BoundingBox.Right;
            }
            else
            {
                right = (_visiblebuttons[index + 1].BoundingBox.Left + button.BoundingBox.Right) / 2f;
            }
            return right - left;
        }
    }
}
