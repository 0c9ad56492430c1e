/*
 * A colour field where the horizontal axis is saturation and the vertical axis is value for the
 * current Hue, with a ring marking the selected point. Mouse drags move the ring and write Color.
 * Setting Color from outside moves the ring and may update Hue. Setting Hue recolours the field
 * and rebuilds Color from the stored alpha, saturation and value. The _source field records which
 * of these started a change, so the property callbacks they trigger in each other skip work
 * instead of looping.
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
    /// SaturationValue2DPicker.xaml 的交互逻辑
    /// </summary>
    internal partial class SaturationValue2DPicker : Canvas
    {
        /// <summary>
        /// Fades from transparent at the top to opaque black at the bottom. Drawn over SAT, it
        /// darkens the field toward the bottom, matching value falling from 1 to 0.
        /// </summary>
        private readonly LinearGradientBrush VAL = new LinearGradientBrush(new GradientStopCollection()
        {
            new GradientStop(ColorExtension.FromArgb(0, Colors.Black),0),
            new GradientStop(Colors.Black,1)
        }, 90);
        /// <summary>
        /// Runs from white to full colour, left to right. SetHue recolours the end stop to the pure
        /// hue.
        /// </summary>
        private readonly LinearGradientBrush SAT = new LinearGradientBrush(new GradientStopCollection()
        {
            new GradientStop(Colors.White,0),
            new GradientStop(Colors.Red,1)
        }, 0);
        private readonly Pen W_PEN = new Pen(Brushes.White, 3);
        private readonly Pen B_PEN = new Pen(Brushes.Black, 1);
        private const double MK_R = 4;

        private Rect _area = new Rect(0, 0, 1, 1);
        private Point _mark;
        private double _a = 1;
        /// <summary>
        /// Last known alpha, hue, saturation and value. _s and _v come from the mark or from Color,
        /// and _a is replaced only when Color is read back in ChangeMarkByColor.
        /// </summary>
        private double _h = 0, _s = 0, _v = 1;
        /// <summary>
        /// _delay is set when the ring could not be placed because the control had no size yet.
        /// </summary>
        private Boolean _dragging = false, _delay;
        private ColorChangingSource _source = ColorChangingSource.Undefined;

        [DefaultValue(0D), Description("Get or set the hue value.")]
        public Double Hue
        {
            get
            {
                return (Double)GetValue(HueProperty);
            }
            set
            {
                SetValue(HueProperty, value);
            }
        }
        public static DependencyProperty HueProperty =
            DependencyProperty.Register(nameof(Hue), typeof(Double), typeof(SaturationValue2DPicker),
                new PropertyMetadata(0D, OnHueChanged), OnHueValidation);
        private static void OnHueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SaturationValue2DPicker)?.SetHue((double)e.NewValue);
        }
        private static bool OnHueValidation(Object value)
        {
            var h = (Double)value;

            return h >= 0D && h <= 360D;
        }
        /// <summary>
        /// A hue of 360 is folded to 0, which is the same colour. When no other change is in
        /// progress, it marks the source as HueProperty while writing Color, so SetColor ignores
        /// that write and the ring stays where it is.
        /// </summary>
        private void SetHue(double hue)
        {
            if (hue < 0 || hue >= 360)
            {
                hue = 0;
            }

            SAT.GradientStops[1].Color = ColorExtension.FromHsv(hue, 1, 1);
            _h = hue;

            if (_source == ColorChangingSource.Undefined)
            {
                _source = ColorChangingSource.HueProperty;
                Color = ColorExtension.FromHsv(_a, _h, _s, _v);
                _source = ColorChangingSource.Undefined;
            }
        }

        [Description("Get or set the color.")]
        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }
        public static DependencyProperty ColorProperty =
            DependencyProperty.Register(nameof(Color), typeof(Color), typeof(SaturationValue2DPicker),
                new PropertyMetadata(Colors.White, OnColorChanged));
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SaturationValue2DPicker)?.SetColor();
        }

        /// <summary>
        /// While dragging, the mouse code already owns the mark, so only a redraw is needed.
        /// Otherwise an outside write re-derives the mark, guarded by ColorProperty so that any Hue
        /// write it makes does not rewrite Color.
        /// </summary>
        private void SetColor()
        {
            if (_dragging)
            {
                this.InvalidateVisual();
            }
            else if (_source == ColorChangingSource.Undefined)
            {
                _source = ColorChangingSource.ColorProperty;
                ChangeMarkByColor();
                _source = ColorChangingSource.Undefined;
            }
        }

        private enum ColorChangingSource
        {
            Undefined,
            ColorProperty,
            HueProperty,
            MouseEvent
        }

        public SaturationValue2DPicker()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            _source = ColorChangingSource.MouseEvent;
            _mark = e.GetPosition(this);
            _dragging = true;
            // Capturing the mouse keeps move and release events arriving while the pointer is
            // outside the control.
            CaptureMouse();

            ChangeColorByMark();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_dragging && e.LeftButton == MouseButtonState.Pressed)
            {
                _source = ColorChangingSource.MouseEvent;
                _mark = e.GetPosition(this);

                ChangeColorByMark();
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            _dragging = false;
            ReleaseMouseCapture();

            // Clears the source only when the mouse set it, leaving one set by a property callback
            // in progress untouched.
            if (_source == ColorChangingSource.MouseEvent)
            {
                _source = ColorChangingSource.Undefined;
            }
        }
        /// <summary>
        /// Saturation is the fraction across and value is the fraction up from the bottom. For
        /// example, a mark at (50, 25) on a 200 by 100 control gives s 0.25 and v 0.75. The colour
        /// is built from the Hue property rather than _h. The update is skipped when the control
        /// has no size yet, so nothing is divided by zero.
        /// </summary>
        private void ChangeColorByMark()
        {
            if (this.ActualWidth == 0 || this.ActualHeight == 0)
            {
                return;
            }

            _s = _mark.X / this.ActualWidth;
            _v = 1 - _mark.Y / this.ActualHeight;
            Color = ColorExtension.FromHsv(_a, Hue, _s, _v);

            this.InvalidateVisual();
        }
        private void ChangeMarkByColor()
        {
            if (this.ActualWidth == 0 || this.ActualHeight == 0)
            {
                // OnRender retries the placement once the control has been laid out.
                _delay = true;
                return;
            }

            // Skipped for hue-driven changes, whose saturation and value stay the same. Otherwise
            // the colour is split into its components and the ring is placed by the inverse of
            // ChangeColorByMark, e.g. s 0.25 and v 0.75 on a 200 by 100 control give (50, 25).
            if (_source != ColorChangingSource.HueProperty)
            {
                (_a, _h, _s, _v) = Color.ToHsv();
                _mark.X = _s * this.ActualWidth;
                _mark.Y = (1.0 - _v) * this.ActualHeight;

                //  The undefinition hue value will caused discharged by hue address modifying.
                if (!(_s == 0 || _v == 0) && Hue != _h)
                {
                    // Writing Hue calls SetHue, but because _source is ColorProperty at that
                    // point, SetHue only recolours the field and does not write Color back.
                    this.Hue = _h;
                }
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Resizes the drawing area to the current size before any deferred placement. It then
        /// paints the saturation gradient, the value overlay on top, and a white ring under a
        /// thinner black one so the marker shows on both light and dark areas.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            _area.Size = this.RenderSize;

            if (_delay)
            {
                _delay = false;
                ChangeMarkByColor();
            }

            dc.DrawRectangle(SAT, null, _area);
            dc.DrawRectangle(VAL, null, _area);

            dc.DrawEllipse(Brushes.Transparent, W_PEN, _mark, MK_R, MK_R);
            dc.DrawEllipse(Brushes.Transparent, B_PEN, _mark, MK_R, MK_R);
        }
    }
}
