using System.ComponentModel;
using System.Globalization;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Text filled with its foreground and outlined with its stroke.
    /// </summary>
    [ContentProperty(nameof(Text))]
    [Description("Text filled with its foreground and outlined with its stroke.")]
    public class OutlinedTextBlock : FrameworkElement
    {
        /// <summary>
        /// Text, thickness and font change the size, so they trigger a re-measure as well as a
        /// re-render.
        /// </summary>
        private const FrameworkPropertyMetadataOptions MEASURE =
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(string.Empty, MEASURE));

        /// <summary>
        /// Stroke changes only the rendering, because the thickness already reserves the space.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(0.0, MEASURE));

        /// <summary>
        /// AddOwner with Inherits lets font and foreground values flow down from ancestors. The
        /// defaults apply only when nothing is inherited.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            TextElement.ForegroundProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FontFamilyProperty =
            TextElement.FontFamilyProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(SystemFonts.MessageFontFamily, FrameworkPropertyMetadataOptions.Inherits | MEASURE));

        public static readonly DependencyProperty FontSizeProperty =
            TextElement.FontSizeProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(SystemFonts.MessageFontSize, FrameworkPropertyMetadataOptions.Inherits | MEASURE));

        public static readonly DependencyProperty FontStyleProperty =
            TextElement.FontStyleProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(FontStyles.Normal, FrameworkPropertyMetadataOptions.Inherits | MEASURE));

        public static readonly DependencyProperty FontWeightProperty =
            TextElement.FontWeightProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(FontWeights.Normal, FrameworkPropertyMetadataOptions.Inherits | MEASURE));

        public static readonly DependencyProperty FontStretchProperty =
            TextElement.FontStretchProperty.AddOwner(typeof(OutlinedTextBlock),
                new FrameworkPropertyMetadata(FontStretches.Normal, FrameworkPropertyMetadataOptions.Inherits | MEASURE));

        /// <summary>
        /// Get or set the text.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Get or set the outline brush of text.
        /// </summary>
        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        /// <summary>
        /// Get or set the outline thickness.
        /// </summary>
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        /// <summary>
        /// Get or set the brush which fills the text.
        /// </summary>
        public Brush Foreground
        {
            get => (Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public FontFamily FontFamily
        {
            get => (FontFamily)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontStyle FontStyle
        {
            get => (FontStyle)GetValue(FontStyleProperty);
            set => SetValue(FontStyleProperty, value);
        }

        public FontWeight FontWeight
        {
            get => (FontWeight)GetValue(FontWeightProperty);
            set => SetValue(FontWeightProperty, value);
        }

        public FontStretch FontStretch
        {
            get => (FontStretch)GetValue(FontStretchProperty);
            set => SetValue(FontStretchProperty, value);
        }

        private FormattedText FormatText()
        {
            // A null Text is measured as empty. PixelsPerDip keeps the glyphs sharp at the
            // monitor's DPI.
            return new FormattedText(Text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var text = FormatText();
            // The full thickness is added, half on each side, e.g. 4 -> 2 px around the text.
            // Trailing spaces also take room.
            return new Size(text.WidthIncludingTrailingWhitespace + StrokeThickness, text.Height + StrokeThickness);
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The offset by half the thickness keeps the outer half of the stroke inside the
            // measured size.
            var geometry = FormatText().BuildGeometry(new Point(StrokeThickness / 2, StrokeThickness / 2));

            // The outline is drawn first and the fill on top, so the fill covers the inner half of
            // the stroke.
            if (Stroke != null && StrokeThickness > 0)
            {
                dc.DrawGeometry(null, new Pen(Stroke, StrokeThickness), geometry);
            }
            dc.DrawGeometry(Foreground, null, geometry);
        }
    }
}
