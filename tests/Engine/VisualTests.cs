/*
 * Drives engine visuals on the shared test game with fixed 16 ms ticks and checks their layout and
 * timing. It covers sprite-sheet animation, text labels that are cut off or scaled to fit, graph
 * plots checked by reading back drawn pixels, and sliding transitions. Text sizes come from
 * TestFont, whose glyphs are each 10 by 20 pixels, so expected widths and scales follow from
 * character counts.
 */
using System;
using System.Collections.Generic;
using FourWords.Tests.Harness;
using GlobalEngine.Base;
using GlobalEngine.UI;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Texture = GlobalEngine.Visual.Texture;

namespace FourWords.Tests.Engine
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and these all use the single
    /// TestGame.Instance.
    /// </summary>
    [Collection("Game")]
    public class VisualTests
    {
        /// <summary>
        /// Each Update advances the clock by 16 ms.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);

        [Fact]
        public void AnimationTextureLoopsAndOnceHoldsTheLastFrame()
        {
            var game = TestGame.Instance;
            var atlas = new Texture2D(game.GraphicsDevice, 16, 16);
            // A 16x16 atlas with 8x8 frames holds its 4 frames in 2 columns and 2 rows.
            var looping = new AnimationTexture(atlas, 4, new Int2(8, 8), game.SpriteBatch) { SingleFrameDuration = TimeSpan.FromMilliseconds(30) };
            var once = new AnimationTexture(atlas, 4, new Int2(8, 8), game.SpriteBatch) { SingleFrameDuration = TimeSpan.FromMilliseconds(30), PlayMode = PlaybackMode.Once };
            var paused = 0;
            once.Paused += (s, e) => paused++;
            var frames = new List<ushort>();

            // Two 16 ms ticks end a 30 ms frame, so 40 ticks give about 20 frame changes. That
            // lets the looping animation wrap several times and lets the Once animation reach its
            // end.
            for (var i = 0; i < 40; i++)
            {
                looping.Update(Frame);
                once.Update(Frame);
                // Only changes of frame are recorded, so the list shows the order of frames, not
                // how long each lasted.
                if (frames.Count == 0 || frames[frames.Count - 1] != looping.CurrentFrame)
                    frames.Add(looping.CurrentFrame);
                // Frame 3 is in the second column of the second row, so its source starts at
                // (8,8).
                if (looping.CurrentFrame == 3)
                    Assert.Equal(new Rectangle(8, 8, 8, 8), looping.SrcRect);
            }

            Assert.Equal(new ushort[] { 0, 1, 2, 3, 0, 1, 2, 3, 0 }, frames.GetRange(0, 9).ToArray());
            Assert.Equal(3, once.CurrentFrame);
            Assert.Equal(PlaybackMode.Pause, once.PlayMode);
            Assert.Equal(1, paused);

            // The tick that ends a frame counts towards it: 2 ticks of 16 ms end a 30 ms frame.
            var timed = new AnimationTexture(atlas, 4, new Int2(8, 8), game.SpriteBatch) { SingleFrameDuration = TimeSpan.FromMilliseconds(30) };
            timed.Update(Frame);
            timed.Update(Frame);
            Assert.Equal(1, timed.CurrentFrame);
            // A frame of other proportions than the sheet is laid out in its own.
            var wide = new AnimationTexture(atlas, 8, new Int2(8, 4), game.SpriteBatch);
            // The RatioBox keeps the frame's 2:1 shape, so a 100x100 box gives 100 wide by 50
            // high.
            new RatioBox(wide).BoundingBox.Size = new Vector2(100, 100);
            Assert.Equal(new Vector2(100, 50), wide.BoundingBox.Size);
        }

        [Fact]
        public void CutoffLabelCutsLongTextToAnEllipsisAndLabelsFitTheirBox()
        {
            var game = TestGame.Instance;
            var font = TestFont.Create(game.GraphicsDevice);
            // 20 pixels high fits 10 characters in 100 pixels.
            var cut = new CutoffLabel(font, game.SpriteBatch, new RectangleF(0, 0, 100, 20)) { Text = "abcdefghijklmnop" };
            var fits = new CutoffLabel(font, game.SpriteBatch, new RectangleF(0, 0, 100, 20)) { Text = "abcdef" };
            // Sixteen characters need 160 pixels, but only 10 fit in 100, so seven letters and
            // "..." fill the width exactly.
            Assert.Equal(100, cut.GetTightRect().Width, 3);
            // FormattedText is not public, so it is read by reflection.
            Assert.Equal("abcdefg...", typeof(TextBase).GetProperty("FormattedText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cut));
            // The glyphs are 20 high, the same as the box, so the text is drawn at scale 1.
            Assert.Equal(new Vector2(1), cut.SpriteScale);
            // The six characters of "abcdef" measure 60 pixels, and short text is not stretched to
            // fill the box.
            Assert.Equal(60, fits.GetTightRect().Width, 3);

            var label = new TextLabel(font, game.SpriteBatch, new RectangleF(0, 0, 200, 100)) { Text = "abcd" };
            // "abcd" measures 40 by 20, and 200/40 and 100/20 both give a scale of 5.
            Assert.Equal(new Vector2(5), label.SpriteScale);
            label.BoundingBox.Size = new Vector2(20, 100);
            // At 20 wide the width allows 20/40 = 0.5 while the height still allows 5, so the
            // smaller value wins.
            Assert.Equal(new Vector2(0.5f), label.SpriteScale);
        }

        [Fact]
        public void GraphPlotAndLabeledGraphDrawTheGivenPoints()
        {
            var game = TestGame.Instance;
            var node = new Texture2D(game.GraphicsDevice, 1, 1);
            node.SetData(new[] { Color.White });
            var plot = new GraphPlot(new RectangleF(100, 100, 200, 100), game.SpriteBatch, node) { LineColor = Color.Red, NodeColor = Color.Lime, NodeWidth = 6 };
            plot.AddPoint(0, 0);
            plot.AddPoint(10, 50);
            // This point is added out of X order, and the pixel checks below show it drawn between
            // the other two.
            plot.AddPoint(5, 25);
            Action draw = () =>
            {
                game.SpriteBatch.Begin();
                plot.Draw(Color.White);
                game.SpriteBatch.End();
            };

            // One frame is run with the plot's update and the draw action, so the pixels below
            // come from that frame.
            game.Step(1, t => plot.Update(t), draw);

            // The points are sorted by X and scaled to the area: (0,0) at the bottom left, (5,25)
            // in the middle and (10,50) at the top right, joined by lines.
            Assert.Equal(Color.Lime, game.Pixel(101, 198));
            Assert.Equal(Color.Lime, game.Pixel(200, 150));
            Assert.Equal(Color.Lime, game.Pixel(298, 101));
            // The point (150,175) is halfway between the drawn (0,0) at (100,200) and (5,25) at
            // (200,150), so it lies on the red line.
            Assert.Equal(Color.Red, game.Pixel(150, 175));
            // This pixel is above the line, where nothing is drawn.
            Assert.Equal(Color.Black, game.Pixel(150, 120));

            // The labelled graph puts the plot on its scale: the top of the scale is the next
            // round number above the highest point, 60 for 50.
            var graph = new LabeledGraph(new List<GraphPlot> { plot }, new Texture(node, game.SpriteBatch) { Tint = Color.Black }, TestFont.Create(game.GraphicsDevice), game.SpriteBatch);
            graph.BoundingBox.Rectangle = new RectangleF(0, 300, 480, 300);
            graph.Initialize(null);
            Assert.True(graph.Initialized);
            // The parts are laid out together and follow the graph when it moves.
            graph.BoundingBox.TopLeft = new Vector2(0, 300);
            var box = plot.BoundingBox;
            Assert.True(box.Left > graph.BoundingBox.Left && box.Right <= graph.BoundingBox.Right);
            Assert.True(box.Top > 300 && box.Bottom < 600);
            // Lines at 30, 90, ... 270 down the graph: 60 on the top line, 0 on the bottom one.
            Assert.Equal(240 * 50 / 60f, box.Height, 1);

            game.Step(1, t => plot.Update(t), draw);
            // The highest point (10,50) sits at the plot box's top-right corner, so its node is
            // drawn just inside it.
            Assert.Equal(Color.Lime, game.Pixel((int)box.Right - 2, (int)box.Top + 1));

            // A maximum below 1 is drawn on a scale of 1, and a graph held to a ratio keeps its
            // lines and plot on its shortened background.
            var small = new GraphPlot(new RectangleF(0, 0, 100, 100), game.SpriteBatch, node);
            small.AddPoint(0, 0);
            small.AddPoint(1, 0.05f);
            var background = new Texture(node, game.SpriteBatch);
            var held = new LabeledGraph(new List<GraphPlot> { small }, background, TestFont.Create(game.GraphicsDevice), game.SpriteBatch);
            // A 4:1 ratio in a 480x300 box leaves the background shorter than the box, and the
            // plot must fit in that shortened area.
            held.SetGraphSizeRatio(4, 1);
            held.BoundingBox.Rectangle = new RectangleF(0, 0, 480, 300);
            held.Initialize(null);
            // A highest value of 0.05 is drawn on a scale of 1, which must give a finite, positive
            // height.
            Assert.True(float.IsFinite(small.BoundingBox.Height) && small.BoundingBox.Height > 0);
            Assert.True(small.BoundingBox.Bottom < background.BoundingBox.Bottom);
        }

        [Fact]
        public void SerialTransitionerSlidesTheNewComponentIn()
        {
            var game = TestGame.Instance;
            var transitioner = new SerialTransitioner(new RectangleF(0, 0, 100, 50));
            var first = new Texture(new Texture2D(game.GraphicsDevice, 1, 1), game.SpriteBatch, new RectangleF(0, 0, 20, 20));
            var second = new Texture(new Texture2D(game.GraphicsDevice, 1, 1), game.SpriteBatch, new RectangleF(0, 0, 20, 20));
            var ended = 0;
            transitioner.TransitionEnded += (s, e) => ended++;

            // The new component starts one area-width to the right, with its centre at 50 + 100 =
            // 150.
            transitioner.TransitionIn(first, TimeSpan.FromMilliseconds(160));
            Assert.Equal(150, first.BoundingBox.Center.X, 3);
            // Starting a transition while one is running throws.
            Assert.Throws<Exception>(() => transitioner.TransitionIn(second, TimeSpan.FromMilliseconds(160)));
            transitioner.Update(TimeSpan.FromMilliseconds(80));
            // After 80 of the 160 ms the component is between its start and its place.
            Assert.InRange(first.BoundingBox.Center.X, 51, 149);
            // Six more ticks bring the total to 176 ms, past the 160 ms duration, so the slide
            // ends centred at (50,25) and raises TransitionEnded once.
            for (var i = 0; i < 6; i++) transitioner.Update(Frame);
            Assert.Equal(new Vector2(50, 25), first.BoundingBox.Center);
            Assert.Equal(1, ended);

            transitioner.TransitionIn(second, TimeSpan.FromMilliseconds(160));
            // Eleven ticks are also 176 ms, so the second slide finishes and second becomes the
            // active component.
            for (var i = 0; i < 11; i++) transitioner.Update(Frame);
            Assert.Same(second, transitioner.ComActive);
            Assert.Equal(new Vector2(50, 25), second.BoundingBox.Center);
            Assert.Equal(2, ended);
        }
    }
}
