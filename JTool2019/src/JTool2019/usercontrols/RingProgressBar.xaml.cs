/*
 * Draws a RangeBase value as an arc of a ring, entirely in OnRender rather than through a
 * template. The control forces itself square on every size change and keeps a drawing size two
 * units smaller than its own size. On each render it rebuilds a single PathGeometry of outer arc,
 * joining cap, inner arc and closing cap. The sweep is the value's share of the range times 360
 * degrees, capped just below a full turn. Border settings become a pen, and value or range changes
 * only invalidate the visual, so the next render rebuilds the ring.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;
using JTool.Helpers;

namespace System.Windows.Controls
{
    /// <summary>
    /// Ring style progress bar.
    /// </summary>
    [Description("Ring style progress bar.")]
    public partial class RingProgressBar : RangeBase
    {
        /// <summary>
        /// Degrees in a full turn.
        /// </summary>
        private const double CYCLE = 360;
        /// <summary>
        /// An arc whose end point equals its start point draws nothing. A full range is therefore
        /// capped just under 360 degrees so the ring stays visible.
        /// </summary>
        private const double SAFE_CYCLE = CYCLE - 0.0001;

        /// <summary>
        /// The default is 10. No validation is applied, so the width is used as given.
        /// </summary>
        public static readonly DependencyProperty RingWidthProperty =
            DependencyProperty.Register(
                "RingWidth",
                typeof(double),
                typeof(RingProgressBar),
                new PropertyMetadata(10.0,
                    new PropertyChangedCallback(OnRingWidthChanged)
                ));

        private static void OnRingWidthChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var p = d as RingProgressBar;
            if (p != null)
            {
                // The ring is rebuilt here as well as in OnRender, so the geometry is current even
                // before the next render pass.
                p.GenerateRing();
                p.InvalidateVisual();
            }
        }

        /// <summary>
        /// Get or set the width of ring.
        /// </summary>
        [DefaultValue(10.0)]
        [Description("Get or set the width of ring.")]
        public double RingWidth
        {
            get => (double)GetValue(RingWidthProperty);
            set => SetValue(RingWidthProperty, value);
        }

        /// <summary>
        /// A unit radius for the two caps joining the outer and inner circles. When a radius is too
        /// small for the distance, WPF scales the arc up, so each cap becomes a half circle whose
        /// diameter is RingWidth.
        /// </summary>
        private readonly Size SIZE = new Size(1, 1);
        /// <summary>
        /// One geometry object is kept for the control's lifetime. GenerateRing only swaps its
        /// Figures.
        /// </summary>
        private readonly PathGeometry _ring = new PathGeometry() { FillRule = FillRule.Nonzero };
        private Pen _border = new Pen();
        /// <summary>
        /// The drawing area, two units smaller than Width and Height.
        /// </summary>
        private Size _size;

        public RingProgressBar()
        {
            InitializeComponent();

            // CalculateSize must come before GenerateRing, which takes its radii from _size.
            CalculateSize();
            GenerateBorderPen();
            GenerateRing();

            SizeChanged += RingProgressBar_SizeChanged;
            InvalidateVisual();
        }

        private void RingProgressBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The smallest height that leaves room for both sides of the ring plus 5. With
            // RingWidth 10 this is 25.
            double minHeight = RingWidth * 2 + 5;

            // This compares Height, the set value, not ActualHeight, so a smaller requested height
            // is raised to the minimum.
            if (Height <= minHeight)
            {
                Height = minHeight;
            }

            // Width is copied from Height, keeping the control square and sized by Height alone.
            Width = Height;

            // Only the size is refreshed here. The geometry is rebuilt in OnRender from the new
            // size.
            CalculateSize();
            InvalidateVisual();
        }

        /// <summary>
        /// 生成圆环
        /// </summary>
        private void GenerateRing()
        {
            // R is the outer radius and r the inner one. For Height 100, _size.Height is 98, so R
            // is 49 and, with RingWidth 10, r is 39.
            double R = _size.Height / 2.0;
            double r = R - RingWidth;
            // The sweep in degrees, from 0 up to just under 360.
            double Angle = CalculateValue();

            // Points on the two circles at the sweep angle, measured from the positive x axis. The
            // -90 degree rotation in OnRender later moves that axis to the top.
            Point outPoint = new Point(R * Math.Cos(Angle.DegreeToRadian()), R * Math.Sin(Angle.DegreeToRadian()));
            Point inPoint = new Point(r * Math.Cos(Angle.DegreeToRadian()), r * Math.Sin(Angle.DegreeToRadian()));

            // The figure starts at (r,0) on the inner circle and caps out to (R,0). It then runs
            // clockwise along the outer circle to the angle, caps back in, and returns
            // counterclockwise along the inner circle. isLargeArc turns on past 180 degrees so
            // both arcs take the long way round.
            PathSegmentCollection segmentCollection = new PathSegmentCollection()
            {
                new ArcSegment( //out top
                            new Point(R, 0), SIZE, 0, false,
                            SweepDirection.Clockwise, true
                        ),
                new ArcSegment( //out circle
                            outPoint,
                            new Size(R, R), 0, Angle > 180,
                            SweepDirection.Clockwise, true
                        ),
                new ArcSegment( //in top
                            inPoint,
                            SIZE, 0, false,
                            SweepDirection.Clockwise, true
                        ),
                new ArcSegment( //in circle
                            new Point(r, 0),
                            new Size(r, r), 0, Angle > 180,
                            SweepDirection.Counterclockwise, true
                        )
            };

            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = new Point(r, 0),
                Segments = segmentCollection
            };

            PathFigureCollection pathFigures = new PathFigureCollection()
            {
                pathFigure
            };

            // Replacing Figures on the existing geometry keeps _ring the same object that OnRender
            // draws.
            _ring.Figures = pathFigures;
        }

        private void GenerateBorderPen()
        {
            // One pen outlines the whole ring, so its width is the largest of the four border
            // sides. A thickness of 1,2,3,0 gives a pen 3 wide.
            _border = new Pen(BorderBrush, Math.Max(Math.Max(Math.Max(BorderThickness.Top, BorderThickness.Bottom), BorderThickness.Left), BorderThickness.Right));
        }

        /// <summary>
        /// Maps Value to degrees along the range. With Minimum 0, Maximum 100 and Value 25, the
        /// result is 90.
        /// </summary>
        private double CalculateValue()
        {
            //每一刻度所占的角度
            return Math.Min((Value - Minimum) * CYCLE / (Maximum - Minimum), SAFE_CYCLE);
        }

        private void CalculateSize()
        {
            // This reads Width and Height, the set values, not the laid-out size.
            _size.Width = Width - 2;
            _size.Height = Height - 2;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only border changes need a new pen. Every other property just passes through to the
            // base.
            if (e.Property == BorderBrushProperty || e.Property == BorderThicknessProperty)
            {
                GenerateBorderPen();
                InvalidateVisual();
            }
        }
        /// <summary>
        /// Value, Maximum and Minimum changes only invalidate the visual. OnRender then recomputes
        /// the arc from them.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            InvalidateVisual();
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            InvalidateVisual();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Rebuilt on every render, so the arc always reflects the current value and size.
            GenerateRing();

            // Rotating by -90 degrees moves angle 0 from the right to the top, so progress starts
            // at twelve o'clock and runs clockwise.
            drawingContext.PushTransform(new RotateTransform(-90));
            // This shift applies inside the rotation. The ring's centre, at the origin, lands on
            // (H/2, W/2) on screen, which for a square control is its middle.
            drawingContext.PushTransform(new TranslateTransform(-_size.Width / 2, _size.Height / 2));
            // Foreground fills the ring, and the border pen strokes its outline.
            drawingContext.DrawGeometry(Foreground, _border, _ring);
        }
    }
}
