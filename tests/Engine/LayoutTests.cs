/*
 * Lays out textures and buttons in group boxes, stacks, clipping boxes, grids and scroll boxes on
 * the shared test game. Rectangles are checked by exact numbers, and drawing is checked by pixel
 * colours read back after a frame. Block builds a texture over the engine's plain texture at a
 * given rectangle, so each element's size and place are set entirely by its arguments.
 * Input-driven checks use InputTests.Tap, or step frames that update input before the scroll box
 * or group, so each frame sees the new touch.
 */
using System;
using System.Collections.Generic;
using Device;
using FourWords.Tests.Harness;
using GlobalEngine.Base;
using GlobalEngine.TouchInput;
using GlobalEngine.UI;
using GlobalEngine.UI.ScrollBoxUtilities;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWords.Tests.Engine
{
    [Collection("Game")]
    public class LayoutTests
    {
        private static Texture Block(float x, float y, float width, float height)
        {
            var game = TestGame.Instance;
            return new Texture(GlobalEngine.Helpers.VisualHelper.Instance.GetTexture2D(), game.SpriteBatch, new RectangleF(x, y, width, height));
        }

        [Fact]
        public void GroupBoxesEncloseStackAndClipTheirChildren()
        {
            var game = TestGame.Instance;
            var group = new GroupBox<Texture>();
            var a = Block(10, 10, 20, 20);
            var b = Block(50, 40, 10, 30);
            group.AddElements(a, b);
            // The group encloses its children, from (10, 10) to b's far corner at (60, 70), so it
            // is 50 by 60. Moving it to (0, 0) shifts b by (-10, -10), to (40, 30).
            Assert.Equal(new RectangleF(10, 10, 50, 60), group.BoundingBox.Rectangle);
            group.BoundingBox.TopLeft = new Vector2(0, 0);
            Assert.Equal(new Vector2(40, 30), b.BoundingBox.TopLeft);
            group.RemoveElement(a);
            // Removing a shrinks the group to fit b alone.
            Assert.Equal(new RectangleF(40, 30, 10, 30), group.BoundingBox.Rectangle);
            var boxes = new GroupBox<BoundingBox>();
            boxes.AddElements(new BoundingBox(5, 5, 10, 10), new BoundingBox(20, 0, 5, 5));
            // Plain boxes are enclosed the same way: x runs from 5 to 25 and y from 0 to 15.
            Assert.Equal(new RectangleF(5, 0, 20, 15), boxes.BoundingBox.Rectangle);

            var sbm = new SpriteBatchManager(game.SpriteBatch);
            var stack = new VerticalGroupBox(sbm);
            var first = Block(0, 0, 40, 20);
            var second = Block(0, 0, 80, 30);
            stack.AddElements(first, second);
            // The vertical stack puts the second block right under the first and centres the two
            // on one another.
            Assert.Equal(first.BoundingBox.Bottom, second.BoundingBox.Top);
            Assert.Equal(first.BoundingBox.CenterX, second.BoundingBox.CenterX);

            // Only children overlapping the box take input.
            var input = new InputManager();
            var visible = new BasicButton(input, Block(0, 0, 0, 0));
            var hidden = new BasicButton(input, Block(0, 0, 0, 0));
            visible.BoundingBox.Rectangle = new RectangleF(0, 0, 50, 50);
            hidden.BoundingBox.Rectangle = new RectangleF(0, 500, 50, 50);
            var clipped = new VisualGroupBox(sbm);
            clipped.AddElements(visible, hidden);
            // The clipping box is 100 by 100 from the origin, so the button at y 500 lies outside
            // it.
            clipped.BoundingBox.Size = new Vector2(100, 100);
            var clicks = new List<object>();
            visible.InputDetector.Clicked += (s, e) => clicks.Add(s);
            hidden.InputDetector.Clicked += (s, e) => clicks.Add(s);
            Action<TimeSpan> frame = t => { input.Update(t); clipped.Update(t); clipped.HandleInput(); };
            InputTests.Tap(game, frame, new Vector2(25, 25));
            InputTests.Tap(game, frame, new Vector2(25, 525));
            Assert.Equal(new object[] { visible }, clicks);
            Assert.Equal(new List<IComponent> { visible }, clipped.GetVisibleContents());

            game.Step(1, null, () => { sbm.Begin(); clipped.Draw(Color.White); sbm.End(); });
            // Drawing the clipped group colours the visible button's area white, while the hidden
            // button's area stays black.
            Assert.Equal(Color.White, game.Pixel(25, 25));
            Assert.Equal(Color.Black, game.Pixel(25, 525));
        }

        [Fact]
        public void GridSharesItsSpaceByRatioAndFixedSizeAndAlignsElements()
        {
            // The grid has three rows and two columns over 200 by 100, so each column is 100 wide.
            // Row 0 takes a fixed 10, and the remaining 90 is shared by ratio 1 for row 1 and
            // ratio 3 for row 2, giving 22.5 and 67.5.
            var grid = new Grid(3, 2, new RectangleF(0, 0, 200, 100));
            grid.SetFixed(GridAcess.Row, 0, 10);
            grid.SetRatio(GridAcess.Row, 2, 3);
            Assert.Equal(new Vector2(100, 22.5f), grid.GetCellSize(1, 0));
            Assert.Equal(new Vector2(100, 67.5f), grid.GetCellSize(2, 1));

            var stretched = Block(0, 0, 0, 0);
            var centered = Block(0, 0, 20, 40);
            var bottomLeft = Block(0, 0, 0, 0);
            grid.AddElement(stretched, new Int2(0, 0));
            // Cells are given as (row, column). The 20 by 40 block, scaled to fit the 100 by 67.5
            // cell at row 2, column 1, becomes 33.75 by 67.5. It is centred at x = 100 + (100 -
            // 33.75) / 2 = 133.125, with its top at 32.5.
            grid.AddElement(centered, new Int2(2, 1), HorizentalAlign.Center, VerticalAlign.Center);
            grid.AddElement(bottomLeft, new Int2(1, 1), HorizentalAlign.Left, VerticalAlign.Bottom, new Vector2(5));
            Assert.Equal(new RectangleF(0, 0, 100, 10), stretched.BoundingBox.Rectangle);
            // Sized elements take the largest size with their proportions that fits the cell.
            Assert.Equal(new RectangleF(133.125f, 32.5f, 33.75f, 67.5f), centered.BoundingBox.Rectangle);
            // Cell (1, 1) spans x 100..200 and y 10..32.5. A margin of 5 on every side leaves 90
            // by 12.5 at (105, 15).
            Assert.Equal(new RectangleF(105, 15, 90, 12.5f), bottomLeft.BoundingBox.Rectangle);

            // Moving the grid moves its elements; resizing lays them out again.
            grid.BoundingBox.TopLeft = new Vector2(100, 100);
            Assert.Equal(new Vector2(233.125f, 132.5f), centered.BoundingBox.TopLeft);
            grid.BoundingBox.Width = 400;
            // A width of 400 makes each column 200 wide, so the stretched block becomes 200 by 10.
            Assert.Equal(new RectangleF(100, 100, 200, 10), stretched.BoundingBox.Rectangle);

            grid.Clear();
            grid.BoundingBox.TopLeft = Vector2.Zero;
            // After Clear, moving the grid no longer carries the block, so it stays at (100, 100).
            Assert.Equal(new Vector2(100, 100), stretched.BoundingBox.TopLeft);
        }

        [Fact]
        public void ScrollBoxDragsDeceleratesReturnsElasticallyAndScrollFollows()
        {
            var game = TestGame.Instance;
            var input = new InputManager();
            var sbm = new SpriteBatchManager(game.SpriteBatch);
            var scrollBox = new ScrollBox(sbm, input, new RectangleF(0, 0, 200, 200));
            scrollBox.ConfigureAsVerticalList();
            var list = new VerticalGroupBox(sbm);
            for (var i = 0; i < 8; i++) list.AddElements(Block(0, 0, 200, 100));
            scrollBox.SetContent(list);
            var thumb = Block(0, 0, 0, 0);
            var scroll = new Scroll(scrollBox, thumb);
            scroll.BoundingBox.Rectangle = new RectangleF(200, 0, 10, 200);
            Assert.Equal(0, list.BoundingBox.Top);
            // Eight blocks of height 100 give 800 of content in a 200-high view, so the thumb is a
            // quarter of the 200-high track, which is 50.
            Assert.Equal(50, thumb.BoundingBox.Height, 3);
            // States are collected every frame, so a passing state such as ElasticPosReturn can be
            // checked afterwards.
            var states = new HashSet<ScrollBoxState>();
            Action<TimeSpan> frame = t =>
            {
                input.Update(t);
                scrollBox.Update(t);
                scrollBox.HandleInput();
                scroll.Update(t);
                states.Add(scrollBox.State);
            };

            TouchScreen.Press(4, new Vector2(100, 180));
            game.Step(1, frame);
            // The press at y 180, followed by moves up to y 40, drags the list up by 140.
            for (var y = 160; y >= 40; y -= 20)
            {
                TouchScreen.Move(4, new Vector2(100, y));
                game.Step(1, frame);
            }
            Assert.Equal(ScrollBoxState.Dragging, scrollBox.State);
            Assert.Equal(-140, list.BoundingBox.Top, 1);
            TouchScreen.Release(4, new Vector2(100, 40));
            game.Step(2, frame);
            // Released mid-drag, the list keeps moving while it decelerates. It coasts past -160
            // before going idle, and the thumb moves down with it.
            Assert.Equal(ScrollBoxState.Decelerating, scrollBox.State);
            game.Step(200, frame);
            Assert.Equal(ScrollBoxState.Idle, scrollBox.State);
            Assert.True(list.BoundingBox.Top < -160);
            Assert.True(thumb.BoundingBox.Top > 30);

            // Pulled down past the top, the list springs back once let go.
            var top = list.BoundingBox.Top;
            // Moves from y 60 to 780 drag the list well below its top edge. After release it
            // passes through ElasticPosReturn and settles at 0, and so does the thumb.
            TouchScreen.Press(5, new Vector2(100, 20));
            game.Step(1, frame);
            for (var y = 60; y <= 780; y += 60)
            {
                TouchScreen.Move(5, new Vector2(100, y));
                game.Step(1, frame);
            }
            Assert.True(list.BoundingBox.Top > 0);
            TouchScreen.Release(5, new Vector2(100, 780));
            game.Step(120, frame);
            Assert.Contains(ScrollBoxState.ElasticPosReturn, states);
            Assert.Equal(ScrollBoxState.Idle, scrollBox.State);
            Assert.Equal(0, list.BoundingBox.Top, 1);
            Assert.Equal(0, thumb.BoundingBox.Top, 1);
        }

        [Fact]
        public void ScrollBoxScrollsToAPositionAndLetsGoOfClearedContent()
        {
            var game = TestGame.Instance;
            var input = new InputManager();
            var sbm = new SpriteBatchManager(game.SpriteBatch);
            var scrollBox = new ScrollBox(sbm, input, new RectangleF(0, 0, 200, 200));
            var content = Block(0, 0, 400, 400);
            scrollBox.SetContent(content);
            scrollBox.ScrollToPosition(new Vector2(100, 100), Vector2.Zero);
            // Scrolling to (100, 100) within the 400 by 400 content moves the content's top-left
            // to (-100, -100).
            Assert.Equal(new Vector2(-100, -100), content.BoundingBox.TopLeft);
            // From there, the position is still taken within the content.
            scrollBox.ScrollToPosition(new Vector2(200, 50), Vector2.Zero);
            Assert.Equal(new Vector2(-200, -50), content.BoundingBox.TopLeft);

            // Fading turned off before the hold ends leaves the scroller shown.
            var scroll = new Scroll(scrollBox, Block(0, 0, 0, 0));
            scroll.EnableFadeOut(TimeSpan.FromMilliseconds(30), TimeSpan.FromMilliseconds(30));
            scroll.BoundingBox.Rectangle = new RectangleF(200, 0, 10, 200);
            scroll.DisableFadeOut();
            // The one-second sleep outlasts both 30 ms spans, yet the scroller is still drawn
            // white at (205, 75).
            System.Threading.Thread.Sleep(1000);
            game.Step(5, t => scroll.Update(t), () => { sbm.Begin(); scroll.Draw(Color.White); sbm.End(); });
            Assert.Equal(Color.White, game.Pixel(205, 75));

            // Content cleared while it coasts is let go of.
            Action<TimeSpan> frame = t => { input.Update(t); scrollBox.Update(t); scrollBox.HandleInput(); };
            TouchScreen.Press(6, new Vector2(100, 150));
            game.Step(1, frame);
            for (var y = 130; y >= 50; y -= 20)
            {
                TouchScreen.Move(6, new Vector2(100, y));
                game.Step(1, frame);
            }
            TouchScreen.Release(6, new Vector2(100, 50));
            game.Step(2, frame);
            // An upward drag from y 150 to y 50, followed by release, starts deceleration. Calling
            // Clear during it returns the box to Idle within two frames.
            Assert.Equal(ScrollBoxState.Decelerating, scrollBox.State);
            scrollBox.Clear();
            game.Step(2, frame);
            Assert.Equal(ScrollBoxState.Idle, scrollBox.State);
        }
    }
}
