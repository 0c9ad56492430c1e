/*
 * A vertical hue strip that maps the pointer's vertical position to a Hue of 0 to 360 and draws a
 * pair of triangular markers at the current hue's height. Pressing the left button sets Hue and
 * starts a drag, and moving with the button held keeps updating Hue until release. Each Hue change
 * invalidates the control so OnRender redraws the markers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace JTool.Internal
{
    /// <summary>
    /// HueLinearPicker.xaml 的交互逻辑
    /// </summary>
    internal partial class HueLinearPicker : Canvas
    {
        /// <summary>
        /// Triangles pointing inward from the left and right edges, reaching seven units above and
        /// below the marker's centre line.
        /// </summary>
        private static readonly Geometry LEFT = Geometry.Parse("M 0,7 L 7,0 L 0,-7 Z");
        private static readonly Geometry RIGHT = Geometry.Parse("M 0,7 L -7,0 L 0,-7 Z");

        [DefaultValue(0D), Description("Get or set the hue value.")]
        public double Hue
        {
            get
            {
                return (double)GetValue(HueProperty);
            }
            set
            {
                SetValue(HueProperty, value);
            }
        }
        public static DependencyProperty HueProperty =
            DependencyProperty.Register(nameof(Hue), typeof(double), typeof(HueLinearPicker),
                new PropertyMetadata(0D, OnHueChanged), OnHueValidation);
        private static void OnHueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HueLinearPicker)?.InvalidateVisual();
        }
        /// <summary>
        /// Rejects values outside 0 to 360, so a SetValue with such a value throws
        /// ArgumentException.
        /// </summary>
        private static bool OnHueValidation(Object value)
        {
            double h = (double)value;

            return h >= 0D && h <= 360D;
        }

        public HueLinearPicker()
        {
            InitializeComponent();
        }

        private Boolean _dragging = false;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Scales the pointer's Y into a hue, e.g. Y 50 on a 200-high strip gives 90. Math.Min
            // turns a point below the bottom edge into 360.
            this.Hue = Math.Min(e.GetPosition(this).Y * 360 / this.ActualHeight, 360);
            _dragging = true;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_dragging && e.LeftButton == MouseButtonState.Pressed)
            {
                this.Hue = Math.Min(e.GetPosition(this).Y * 360 / this.ActualHeight, 360);
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            _dragging = false;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The second transform is pushed on top of the first, so the right marker is shifted
            // across the full width while staying at the same height.
            drawingContext.PushTransform(new TranslateTransform(0, Hue / 360 * this.ActualHeight));
            drawingContext.DrawGeometry(Brushes.Black, null, LEFT);

            drawingContext.PushTransform(new TranslateTransform(this.ActualWidth, 0));
            drawingContext.DrawGeometry(Brushes.Black, null, RIGHT);
        }
    }
}
