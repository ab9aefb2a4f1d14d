/*
 * Draws a line graph of data points inside a rectangle: each point becomes a node texture, and
 * each pair of neighbouring points becomes a rotated line texture. Adding a point, setting
 * LineWidth or resizing the bounding box only raises a rebuild flag. The next Update recreates
 * every texture before updating them, so Draw shows the graph as of the last Update. Points are
 * sorted by X and scaled so the largest X reaches the right edge and the largest Y reaches the top
 * edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngine.Base;
using GlobalEngine.Helpers;
using GlobalEngine.Visual;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace GlobalEngine.UI
{
    public class GraphPlot : IComponent
    {
        public BoundingBox BoundingBox { get; private set; }

        private readonly SpriteBatch _spriteBatch;
        private readonly Texture2D _nodeTex;
        private float _lineWidth;
        public float LineWidth
        {
            get
            {
                return _lineWidth;
            }
            set
            {
                _lineWidth = value;
                // Line heights are fixed into the textures when they are built, so a new width
                // needs a rebuild.
                _setupGraph = true;
            }
        }
        public float NodeWidth { get; set; }

        public Color LineColor { get; set; }
        public Color NodeColor { get; set; }

        /// <summary>
        /// Holds Points converted to pixel offsets from the box's top-left corner. It is refilled
        /// on every rebuild.
        /// </summary>
        private readonly List<Vector2> _drawPoints = new List<Vector2>();
        public List<Vector2> Points { get; private set; }

        private readonly List<Texture> _lines = new List<Texture>(); 
        private readonly List<Texture> _nodes = new List<Texture>(); 

        /// <summary>
        /// Starts true so the first Update builds the graph.
        /// </summary>
        private bool _setupGraph = true;

        public GraphPlot(RectangleF drawArea, SpriteBatch spriteBatch, Texture2D nodeTex)
        {
            BoundingBox = new BoundingBox(drawArea);
            Points = new List<Vector2>();

            _nodeTex = nodeTex;
            _spriteBatch = spriteBatch;

            LineWidth = 2f;
            NodeWidth = 4f;

            LineColor = Color.White;
            NodeColor = Color.White;

            // Scaling depends on the box size, so a resize must rebuild the textures.
            BoundingBox.SizeChanged += (sender, args) => _setupGraph = true;
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            if (_setupGraph)
            {
                // The flag is cleared before the rebuild, so changes made during SetupGraph would
                // not trigger another one.
                _setupGraph = false;
                SetupGraph();
            }
            
            foreach (var t in _lines)
            {
                t.Update(elapsedGameTime);
            }

            foreach (var t in _nodes)
            {
                t.Update(elapsedGameTime);    
            }
        }

        public void Draw(Color tint)
        {
            var lineColor = TintMixer.Mix(LineColor, tint, TintMixMode.Smart);
            var nodeColor = TintMixer.Mix(NodeColor, tint, TintMixMode.Smart);
            
            foreach (var x in _lines)
            {
                x.Draw(lineColor);
            }

            foreach (var x in _nodes)
            {
                x.Draw(nodeColor);
            }
        }

        public void AddPoint(float x, float y)
        {
            AddPoint(new Vector2(x, y));
        }

        public void AddPoint(Vector2 xy)
        {
            Points.Add(xy);
            _setupGraph = true;
        }
        
        private void SetupGraph()
        {
            // Old textures are detached from this component before they are dropped, so they stop
            // following its position.
            foreach (var line in _lines)
            {
                line.BoundingBox.SetParentToNull();
            }
            foreach (var node in _nodes)
            {
                node.BoundingBox.SetParentToNull();
            }

            _lines.Clear();
            _nodes.Clear();

            // With no points there are no textures, and Draw renders nothing.
            if (Points.Count == 0)
            {
                return;
            }

            GenerateDrawPoints();

            // n points give n-1 segments, so a single point shows only its node.
            for (int i = 0; i < _drawPoints.Count - 1; i++)
            {
                var t = new Texture(VisualHelper.Instance.GetTexture2D(), _spriteBatch);

                t.BoundingBox.Width = Vector2.Distance(_drawPoints[i], _drawPoints[i + 1]);
                t.BoundingBox.Height = LineWidth;
                // With a centred origin, rotation pivots on the segment midpoint. Going from (0,0)
                // to (30,40) gives width 50, angle atan2(40,30) ≈ 0.927 rad and centre (15,20).
                t.BoundingBox.OriginNormalized = new Vector2(0.5f);

                var xDiff = _drawPoints[i + 1].X - _drawPoints[i].X;
                var yDiff = _drawPoints[i + 1].Y - _drawPoints[i].Y;
                t.BoundingBox.RotationRadians = (float) Math.Atan2(yDiff, xDiff);
                t.BoundingBox.Center = new Vector2(_drawPoints[i].X + xDiff / 2f, _drawPoints[i].Y + yDiff / 2f);

                // Moves the segment from local offsets to the graph's screen position. The parent
                // link then keeps it moving with the box.
                t.BoundingBox.TopLeft += BoundingBox.TopLeft;
                
                t.BoundingBox.SetParent(this, ParentSyncType.Position);

                _lines.Add(t);
            }

            foreach (var x in _drawPoints)
            {
                var t = new Texture(_nodeTex, _spriteBatch);

                t.BoundingBox.Size = new Vector2(NodeWidth);
                // Each node is centred on its point.
                t.BoundingBox.Center = BoundingBox.TopLeft + x;
                t.BoundingBox.SetParent(this, ParentSyncType.Position);

                _nodes.Add(t);
            }
        }
        
        private void GenerateDrawPoints()
        {
            if (Points.Count == 0)
            {
                return;
            }
            
            // Replaces Points with a new X-sorted list, so segments join neighbours in X order.
            Points = Points.OrderBy(vector2 => vector2.X).ToList();
            var drawSize = BoundingBox.Size;
            // After sorting, the last element holds the largest X. Only the maxima are used, so
            // the X range maps from 0 to the maximum.
            var maxDataX = Points[Points.Count - 1].X;
            var maxY = Points.Select(i => i.Y).Max();

            _drawPoints.Clear();
            foreach (var point in Points)
            {
                var drawPoint = new Vector2();

                // When the largest X is about zero, division is skipped and every point goes to
                // the left edge.
                if (Math.Abs(maxDataX - 0f) < 0.001f)
                {
                    drawPoint.X = 0f;
                }
                else
                {
                    // For example, with maxDataX 10 and a width of 200, X = 5 maps to 100.
                    drawPoint.X = drawSize.X*(point.X/maxDataX);
                }

                if (Math.Abs(maxY - 0f) < 0.001f)
                {
                    // When the largest Y is about zero, every point sits on the bottom edge.
                    drawPoint.Y = drawSize.Y;
                }
                else
                {
                    // Y is flipped because screen Y grows downward. With maxY 8 and a height of
                    // 100, Y = 2 maps to 100 × (1 − 0.25) = 75.
                    drawPoint.Y = drawSize.Y*(1 - point.Y/maxY);
                }
                
                _drawPoints.Add(drawPoint);
            }
        }
    }
}
