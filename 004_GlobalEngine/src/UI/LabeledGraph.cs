/*
 * Lays out a line graph with a background, evenly spaced horizontal grid lines, numeric y-axis
 * labels beside them, a title label and one or more `GraphPlot`s scaled to a rounded-up maximum.
 * `Initialize` runs `SetupElements` and subscribes to this box's size changes, so every later
 * resize rebuilds all the lines and labels. `SetupElements` detaches every child, picks the axis
 * maximum, sizes the background from the space the labels leave, places lines, labels, title and
 * plots relative to it, then sets this box to the union of the background and labels. It
 * re-parents the children last. Update and Draw forward to the children in a fixed order.
 */
using GlobalEngine.Base;
using GlobalEngine.Visual;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalEngine.Helpers;
using BoundingBox = GlobalEngine.Base.BoundingBox;
using Texture = GlobalEngine.Visual.Texture;

namespace GlobalEngine.UI
{
    public class LabeledGraph : IComponent, IInitializable
    {
        private bool _enforceSizeRatio;
        private Vector2 _sizeRatio;
        #region Properties
        public BoundingBox BoundingBox { get; private set; }
        public bool Initialized { get; private set; }
        public int MinVerticalRange { get; set; }
        public int HorizentalLinesCount { get; set; }
        public float InnerMargin { get; set; }
        public string GraphTitle
        {
            get
            {
                return _historyExtentLabel.Text;
            }
            set
            {
                _historyExtentLabel.Text = value;
            }
        }

        public Func<float, string> VerticalLabelFormatter { get; set; }

        public float HorizentalLinesThickness { get; set; }
        #endregion

        #region Fields
        private readonly SpriteFont _font;
        private readonly SpriteBatch _spriteBatch;
        private readonly List<GraphPlot> _graphPlots;

        private readonly IComponent _background;
        private readonly List<Texture> _horizentalLines = new List<Texture>();
        private readonly TextLabel _historyExtentLabel;
        private List<TextLabel> _yAxisLabels = new List<TextLabel>();
        #endregion

        #region Constructor
        /// <summary>
        /// An empty plot list is rejected because `SetupElements` needs at least one plot to take a
        /// maximum over.
        /// </summary>
        public LabeledGraph(List<GraphPlot> graphPlots, IComponent background, SpriteFont font, SpriteBatch spriteBatch)
        {
            if (!graphPlots.Any())
                throw new Exception();

            MinVerticalRange = 1;
            HorizentalLinesCount = 5;
            HorizentalLinesThickness = 1;

            BoundingBox = new BoundingBox();

            _graphPlots = new List<GraphPlot>(graphPlots);
            _background = background;
            _spriteBatch = spriteBatch;
            _font = font;

            _historyExtentLabel = new TextLabel(font, spriteBatch);
            _historyExtentLabel.Text = GraphTitle;
        }
        #endregion

        #region Methods
        //Will keep the child components updated to the size of this object
        private void BoundingBoxSizeChanged(object sender, EventArgs e)
        {
            SetupElements();
        }

        #endregion

        #region IComponent Methods
        /// <summary>
        /// Must be called before the graph is drawn, since the lines and labels only exist after
        /// `SetupElements` has run.
        /// </summary>
        public void Initialize(object obj)
        {
            BoundingBox.SizeChanged += BoundingBoxSizeChanged;
            SetupElements();

            Initialized = true;
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            _background.Update(elapsedGameTime);

            foreach (var horizentalLine in _horizentalLines)
                horizentalLine.Update(elapsedGameTime);

            foreach (var graphPlot in _graphPlots)
                graphPlot.Update(elapsedGameTime);

            _historyExtentLabel.Update(elapsedGameTime);

            foreach (var yLabel in _yAxisLabels)
                yLabel.Update(elapsedGameTime);
        }

        /// <summary>
        /// The order sets the layering: the background at the bottom, then grid lines, plots, title
        /// and axis labels on top.
        /// </summary>
        public void Draw(Color tint)
        {
            _background.Draw(tint);

            foreach (var horizentalLine in _horizentalLines)
                horizentalLine.Draw(tint);

            foreach (var graphPlot in _graphPlots)
                graphPlot.Draw(tint);

            _historyExtentLabel.Draw(tint);

            foreach (var yLabel in _yAxisLabels)
                yLabel.Draw(tint);
        }

        /// <summary>
        /// The ratio is only applied during the next `SetupElements` call, so it needs a later
        /// resize or `Initialize` to show.
        /// </summary>
        public void SetGraphSizeRatio(float widthRatio, float heightRatio)
        {
            _sizeRatio = new Vector2(widthRatio, heightRatio);
            _enforceSizeRatio = true;
        }
        #endregion

        private void SetupElements()
        {
            // The handler is removed for the whole rebuild because assigning
            // `BoundingBox.Rectangle` near the end would otherwise re-enter this method; it is
            // re-added as the last step.
            BoundingBox.SizeChanged -= BoundingBoxSizeChanged;

            foreach (var g in _graphPlots)
                g.BoundingBox.SetParentToNull();
            
            _background.BoundingBox.SetParentToNull();
            _historyExtentLabel.BoundingBox.SetParentToNull();
            
            foreach (var line in _horizentalLines)
                line.BoundingBox.SetParentToNull();
            
            foreach(var label in _yAxisLabels)
                label.BoundingBox.SetParentToNull();

            _horizentalLines.Clear();
            _yAxisLabels.Clear();

            // This first spacing sizes the labels from the full height; it is recomputed once the
            // background size is known.
            float lineIncrement = BoundingBox.Height / HorizentalLinesCount;
            int desiredMaxY;

            //Create lines and labels for vertical axis
            {
                //Find the desired Y max from the max value of the graphs:
                float actualMaxY = 0;
                foreach (var graphPlot in _graphPlots)
                {
                    actualMaxY = Math.Max(graphPlot.Points.Select(i => i.Y).Max(), actualMaxY);
                }
                if (Math.Abs(actualMaxY - 0) < 0.01f)
                {
                    desiredMaxY = 1;
                }
                else
                {
                    // Rounds the largest plotted Y up to the next multiple of its power of ten.
                    // For a maximum of 37: log10 is 1, base10 is 10, and (int)3.7 * 10 + 10 gives
                    // 40. A value of exactly 40 gives 50. For 0.5 the log is clamped to 0, so the
                    // result is 0 + 1 = 1.
                    var log10 = Math.Max(0, (int)Math.Log10(actualMaxY));
                    var base10 = (int)Math.Pow(10, log10);
                    desiredMaxY = (int)(actualMaxY / base10) * base10 + base10;
                }


                //Create labels and position them
                float yLabelIncrement = desiredMaxY * 1.0f / (HorizentalLinesCount - 1);
                // One label is created per grid line, with values from 0 to `desiredMaxY` in steps
                // of `desiredMaxY / (count - 1)`. With 40 and five lines the values are 0, 10, 20,
                // 30 and 40. The default "0." format shows whole numbers.
                for (int i = 0; i < HorizentalLinesCount; i++)
                {
                    TextLabel newLabel = new TextLabel(_font, _spriteBatch);
                    newLabel.BoundingBox.Size = new Vector2(BoundingBox.Width, lineIncrement);
                    if (VerticalLabelFormatter != null)
                        newLabel.Text = VerticalLabelFormatter(i * yLabelIncrement);
                    else
                        newLabel.Text = (i * yLabelIncrement).ToString("0.");

                    newLabel.BoundingBox.OriginNormalized = new Vector2(1, 0.5f);

                    //Shrink the newLabel to its orignal font size (we don't want to loose quality on resize)
                    newLabel.BoundingBox.Rectangle = newLabel.GetTightRect();

                    //Add to list
                    _yAxisLabels.Add(newLabel);
                }

                // After the reversal index 0 is the top label (the maximum), matching line index
                // 0, which is placed nearest the top.
                _yAxisLabels.Reverse();
            }
            //Shrink background and graph do to the new elements
            {
                // The widest label decides how much width is taken from the background, so every
                // label fits to its left.
                float lenghtofAllYLabels = (from yLabel in _yAxisLabels
                                              select yLabel.BoundingBox.Width).Max();

                var desiredBgSize = new Vector2(Math.Max(0, BoundingBox.Width - lenghtofAllYLabels), BoundingBox.Height);
                if(_enforceSizeRatio)
                    desiredBgSize = LayoutHelper.FitIntoRespectRatio(_sizeRatio, desiredBgSize);

                _background.BoundingBox.Size = desiredBgSize;
                // The lines share the background's height, which the ratio may have shortened.
                lineIncrement = _background.BoundingBox.Height / HorizentalLinesCount;
            }
            //Create lines
            {
                // Lines sit at the middle of equal bands of the background height. With a height
                // of 200 and five lines the bands are 40 high, so the centres fall at Top+20, 60,
                // 100, 140 and 180. Each line is parented to the background so it moves with it.
                for (int i = 0; i < HorizentalLinesCount; i++)
                {
                    Texture line = new Texture(VisualHelper.Instance.GetTexture2D(), _spriteBatch);
                    line.BoundingBox.Size = new Vector2(_background.BoundingBox.Width - 2 * InnerMargin, HorizentalLinesThickness);
                    line.BoundingBox.CenterY = _background.BoundingBox.Top + lineIncrement / 2 + lineIncrement * i;
                    line.BoundingBox.CenterX = _background.BoundingBox.CenterX;

                    line.BoundingBox.SetParent(_background, ParentSyncType.Position);
                    _horizentalLines.Add(line);

                    // The label for line i is centred on that line and right-aligned to the
                    // background's left edge. This indexing needs `_yAxisLabels` to still hold one
                    // label per line, which is why duplicates are removed only afterwards.
                    _yAxisLabels[i].BoundingBox.CenterY = line.BoundingBox.CenterY;
                    _yAxisLabels[i].BoundingBox.Right = _background.BoundingBox.Left;
                }
            }

            //Reset the number of labels - remove labels that repeat themselves
            {
                // Rounding can give neighbouring labels the same text, for example 0.2 and 0.4
                // both showing "0". For each equal adjacent pair the lower label is dropped,
                // except when the pair is the last two, where the upper one goes so the bottom
                // label stays. The remaining labels keep their positions.
                var toRemove = new List<TextLabel>();

                foreach (var textLabel in _yAxisLabels)
                {
                    int nextIndex = _yAxisLabels.IndexOf(textLabel) + 1;
                    if ((nextIndex < _yAxisLabels.Count) && (_yAxisLabels[nextIndex - 1].Text == _yAxisLabels[nextIndex].Text))
                    {
                        if (nextIndex == _yAxisLabels.Count - 1)
                            toRemove.Add(_yAxisLabels[nextIndex - 1]);
                        else
                            toRemove.Add(_yAxisLabels[nextIndex]);
                    }
                }

                _yAxisLabels = _yAxisLabels.Except(toRemove).ToList();
            }


            //Timespan

            _historyExtentLabel.BoundingBox.Size = new Vector2(_background.BoundingBox.Width * 0.6f, lineIncrement);
            _historyExtentLabel.BoundingBox.OriginNormalized = new Vector2(0.5f);

            _historyExtentLabel.BoundingBox.CenterX = _background.BoundingBox.CenterX;
            // The title is centred between the two lowest grid lines, so `HorizentalLinesCount`
            // must be at least 2. That is also needed for the label step above.
            _historyExtentLabel.BoundingBox.CenterY = (_horizentalLines[HorizentalLinesCount - 1].BoundingBox.CenterY +
                                                        _horizentalLines[HorizentalLinesCount - 2].BoundingBox.CenterY)/2;

            _historyExtentLabel.BoundingBox.SetParent(_background, ParentSyncType.Position);

            //Create graph
            
            foreach (var graph in _graphPlots)
            {
                // A plot's height is its own maximum over `desiredMaxY`, times the distance from
                // the first to the last line top, and its bottom sits on the last line top. A
                // maximum of 37 against 40 over a span of 160 gives a height of 148.
                graph.BoundingBox.Size = new Vector2(_background.BoundingBox.Width - 2 * InnerMargin,
                                                        graph.Points.Select(i => i.Y).Max() / desiredMaxY * (_horizentalLines[_horizentalLines.Count - 1].BoundingBox.Top - _horizentalLines[0].BoundingBox.Top));
                graph.BoundingBox.BottomLeft = new Vector2(_background.BoundingBox.Left + InnerMargin,
                                                        _horizentalLines[_horizentalLines.Count-1].BoundingBox.Top);
                
                graph.BoundingBox.SetParent(_background, ParentSyncType.Position);
            }

            //Calculate the new rectangle for this graph based on its children
            {
                // Plots, lines and the title lie within the background, so only the background and
                // the labels, which stick out to its left, decide this box.
                var children = new List<IBounded>();
                children.Add(_background);
                foreach (var item in _yAxisLabels)
                {
                    children.Add(item);
                }

                BoundingBox.Rectangle = LayoutHelper.GetCombinedRectF(children);
            }

            {
                // Labels and background follow this box, while lines, title and plots follow the
                // background, so moving the graph moves everything.
                foreach (var label in _yAxisLabels)
                    label.BoundingBox.SetParent(BoundingBox, ParentSyncType.Position);

                _background.BoundingBox.SetParent(BoundingBox, ParentSyncType.Position);
            }

            BoundingBox.SizeChanged += BoundingBoxSizeChanged;
        }
    }
}
