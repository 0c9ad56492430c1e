/*
 * Shows text with ruby annotations by turning it into markup through an IRubyConverter, parsing
 * that markup with XamlReader and placing the resulting Span in the display element's inlines. Any
 * change of text, converter or outline state goes through SetText. Without an outline, SetText
 * uses the converter's XAML output directly. With an outline, it takes the converter's HTML
 * output, wraps the plain runs and rewrites the ruby tags into outlined text blocks. Styling
 * properties mostly write into Resources under fixed keys. Stroke and StrokeThickness decide,
 * through CheckIsOutlined, which of the two paths SetText takes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.RubyAnnotations.Converters;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    /// <summary>
    /// Show text with ruby annotations.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public partial class RubyTextBlock : UserControl
    {
        #region Text
        /// <summary>
        /// Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(RubyTextBlock),
                new PropertyMetadata(
                    string.Empty,
                    new PropertyChangedCallback(OnTextChanged)
                ));

        /// <inheritdoc cref="TextProperty"/>
        private static void OnTextChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as RubyTextBlock)?.SetText((string)e.NewValue);
        }

        /// <summary>
        /// Rebuilds the whole displayed content from the raw text, using the current converter and
        /// outline state.
        /// </summary>
        private void SetText(string text)
        {
            // XText.ToString escapes characters such as < and &, so a<b becomes a&lt;b and the raw
            // text cannot inject markup into what is parsed below. Null is replaced first because
            // XText does not accept it.
            text = new XText(text ?? string.Empty).ToString(); //Filter XML excape string.

            // Cleared first, so each call replaces the previous content instead of adding to it.
            display.Inlines.Clear();
            if (IsOutlined)
            {
                // The outline path starts from HTML because plain and ruby parts can be told apart
                // there by their ruby tags.
                string html = _converter.ConvertToHtml(text);
                // Plain runs must be wrapped before the ruby tags are renamed, since
                // PatchNonRubyTextWithOutline finds ruby parts by those tags. Each ruby then
                // becomes a centred TextBlock holding the outlined reading, a line break and the
                // outlined base text. The </rt><rb> replacement matches only when the two tags are
                // adjacent, as the converters emit them.
                html = PatchNonRubyTextWithOutline(html, "<c:OutlinedTextBlock xml:space=\"preserve\" Style=\"{DynamicResource OutlinedTextStyle}\">", "</c:OutlinedTextBlock>")
                    .Replace("<ruby>", "<TextBlock TextAlignment=\"Center\">")
                    .Replace("</ruby>", "</TextBlock>")
                    .Replace("<rt>", "<c:OutlinedTextBlock Style=\"{DynamicResource OutlinedRubyStyle}\">")
                    .Replace("</rt><rb>", "</c:OutlinedTextBlock><LineBreak/><c:OutlinedTextBlock Style=\"{DynamicResource OutlinedTextStyle}\">")
                    .Replace("</rb>", "</c:OutlinedTextBlock>");
                // The c prefix maps to System.Windows.Controls in the JTool2019 assembly, so the
                // parser can resolve OutlinedTextBlock.
                html = "<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:c=\"clr-namespace:System.Windows.Controls;assembly=JTool2019\" BaselineAlignment=\"Bottom\">" + html + "</Span>";
                display.Inlines.Add(XamlReader.Parse(html) as Span);
            }
            else
            {
                // Without an outline, the converter's XAML already arrives wrapped in a Span and
                // is parsed as it stands.
                string xaml = _converter.ConvertToXaml(text);
                display.Inlines.Add(XamlReader.Parse(xaml) as Span);
            }
        }

        /// <summary>
        /// Get or set the raw text with ruby annotations.
        /// </summary>
        [DefaultValue("")]
        [Description("Get or set the raw text with ruby annotations.")]
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        #endregion Text

        #region TextDecorations
        /// <summary>
        /// TextDecorations.
        /// </summary>
        public static readonly DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register(
                nameof(TextDecorations),
                typeof(TextDecorationCollection),
                typeof(RubyTextBlock),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTextDecorationsChanged)));

        /// <inheritdoc cref="TextDecorationsProperty"/>
        private static void OnTextDecorationsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var o = sender as RubyTextBlock;
            if (o != null)
            {
                // Decorations are handed straight to the display element rather than passed
                // through a resource.
                o.display.TextDecorations = (TextDecorationCollection)e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the decoration of text.
        /// </summary>
        [DefaultValue(null)]
        [Description("Get or set the decoration of text.")]
        public TextDecorationCollection TextDecorations
        {
            get => (TextDecorationCollection)GetValue(TextDecorationsProperty);
            set => SetValue(TextDecorationsProperty, value);
        }
        #endregion TextDecorations

        #region RubyBaselineOffset
        /// <summary>
        /// RubyBaselineOffset.
        /// </summary>
        public static readonly DependencyProperty RubyBaselineOffsetProperty =
            DependencyProperty.Register(
                nameof(RubyBaselineOffset),
                typeof(double),
                typeof(RubyTextBlock),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnRubyBaselineOffsetChanged)));

        /// <inheritdoc cref="RubyBaselineOffsetProperty"/>
        private static void OnRubyBaselineOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RubyTextBlock o = sender as RubyTextBlock;
            if (o != null)
            {
                // The offset is applied as a top margin only. The converters' XAML reads it
                // through the RubyOffset resource key.
                o.Resources["RubyOffset"] = new Thickness(0, (double)e.NewValue, 0, 0);
            }
        }

        /// <summary>
        /// Get or set the vertical offset of ruby baseline.
        /// </summary>
        [DefaultValue(null)]
        [Description("Get or set the vertical offset of ruby baseline.")]
        public double RubyBaselineOffset
        {
            get => (double)GetValue(RubyBaselineOffsetProperty);
            set => SetValue(RubyBaselineOffsetProperty, value);
        }
        #endregion RubyBaselineOffset

        #region RubyFontSize
        /// <summary>
        /// RubyFontSize.
        /// </summary>
        public static readonly DependencyProperty RubyFontSizeProperty =
            DependencyProperty.Register(
                nameof(RubyFontSize),
                typeof(double),
                typeof(RubyTextBlock),
                new PropertyMetadata(8.0, new PropertyChangedCallback(OnRubyFontSizeChanged)));

        /// <inheritdoc cref="RubyFontSizeProperty"/>
        private static void OnRubyFontSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RubyTextBlock o = sender as RubyTextBlock;
            if (o != null)
            {
                // Ruby text picks up its size through the RubyFontSize resource key.
                o.Resources["RubyFontSize"] = e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the font size of ruby annotations.
        /// </summary>
        [DefaultValue(8.0)]
        [Description("Get or set the font size of ruby annotations.")]
        public double RubyFontSize
        {
            get => (double)GetValue(RubyFontSizeProperty);
            set => SetValue(RubyFontSizeProperty, value);
        }
        #endregion RubyFontSize

        #region RubyForeground
        /// <summary>
        /// RubyForeground.
        /// </summary>
        public static readonly DependencyProperty RubyForegroundProperty =
            DependencyProperty.Register(
                nameof(RubyForeground),
                typeof(Brush),
                typeof(RubyTextBlock),
                new PropertyMetadata(Brushes.Black, new PropertyChangedCallback(OnRubyForegroundChanged)));

        /// <inheritdoc cref="RubyForegroundProperty"/>
        private static void OnRubyForegroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RubyTextBlock o = sender as RubyTextBlock;
            if (o != null)
            {
                // Ruby text picks up its brush through the RubyForeground resource key.
                o.Resources["RubyForeground"] = e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the foreground brush of ruby annotations.
        /// </summary>
        [Category("Brushes")]
        [DefaultValue(typeof(Brush), "Black")]
        [Description("Get or set the foreground brush of ruby annotations.")]
        public Brush RubyForeground
        {
            get => (Brush)GetValue(RubyForegroundProperty);
            set => SetValue(RubyForegroundProperty, value);
        }
        #endregion RubyForeground

        #region Stroke
        /// <summary>
        /// Stroke.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(
                nameof(Stroke),
                typeof(Brush),
                typeof(RubyTextBlock),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnStrokeChanged)));

        /// <inheritdoc cref="StrokeProperty"/>
        private static void OnStrokeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RubyTextBlock o = sender as RubyTextBlock;
            if (o != null)
            {
                // The resource is updated first, then the outline decision is checked again with
                // the new brush.
                o.Resources["OutlineBrush"] = e.NewValue;
                o.CheckIsOutlined();
            }
        }

        /// <summary>
        /// Get or set the outline brush of text.
        /// </summary>
        [Category("Brushes")]
        [DefaultValue(null)]
        [Description("Get or set the outline brush of text.")]
        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }
        #endregion Stroke

        #region StrokeThickness
        /// <summary>
        /// StrokeThickness.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(
                nameof(StrokeThickness),
                typeof(double),
                typeof(RubyTextBlock),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnStrokeThicknessChanged)));

        /// <inheritdoc cref="StrokeThicknessProperty"/>
        private static void OnStrokeThicknessChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RubyTextBlock o = sender as RubyTextBlock;
            if (o != null)
            {
                // The resource is updated first, then the outline decision is checked again with
                // the new thickness.
                o.Resources["OutlineThickness"] = e.NewValue;
                o.CheckIsOutlined();
            }
        }

        /// <summary>
        /// Get or set the outline thickness.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("Get or set the outline thickness.")]
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
        #endregion StrokeThickness

        /// <summary>
        /// The cached outline decision. SetText reads it to choose a path, and only CheckIsOutlined
        /// sets it.
        /// </summary>
        private bool IsOutlined
        {
            get;
            set;
        }

        private void CheckIsOutlined()
        {
            bool wasOutlined = IsOutlined;
            // An outline needs both a positive thickness and a brush. With the defaults, null and
            // 0, text starts without an outline.
            IsOutlined = (StrokeThickness > 0 && Stroke != null);

            // A transparent solid brush would draw nothing, so it counts as no outline.
            if ((Stroke as SolidColorBrush)?.Color == Colors.Transparent)
            {
                IsOutlined = false;
            }
            else if (Stroke is ImageBrush imageBrush && imageBrush.ImageSource == null)
            {
                // An image brush with no image would also draw nothing, so it counts as no
                // outline.
                IsOutlined = false;
            }

            // Text is rebuilt only when the decision flips, because only then does the markup path
            // change. A brush or thickness change that keeps the decision updates just the
            // resource.
            if (IsOutlined != wasOutlined)
            {
                SetText(Text);
            }
        }

        #region RubyConverter
        /// <summary>
        /// RubyConverter.
        /// </summary>
        public static readonly DependencyProperty RubyConverterProperty =
            DependencyProperty.Register(
                nameof(RubyConverter),
                typeof(IRubyConverter),
                typeof(RubyTextBlock),
                new PropertyMetadata(RubyConverters.GeneralLyricConverter, new PropertyChangedCallback(OnRubyConverterChanged)));

        /// <inheritdoc cref="RubyConverterProperty"/>
        private static void OnRubyConverterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as RubyTextBlock)?.SetRubyConverter(e.NewValue as IRubyConverter);
        }

        /// <summary>
        /// The converter is kept in a field because SetText reads that field, not the property. The
        /// text is then rebuilt with the new converter.
        /// </summary>
        private void SetRubyConverter(IRubyConverter c)
        {
            _converter = c;
            SetText(Text);
        }

        /// <summary>
        /// Get or set the converter which is used to convert raw text to ruby annotations.
        /// </summary>
        [Description("Get or set the converter which is used to convert raw text to ruby annotations.")]
        public IRubyConverter RubyConverter
        {
            get => (IRubyConverter)GetValue(RubyConverterProperty);
            set => SetValue(RubyConverterProperty, value);
        }
        #endregion RubyConverter

        /// <summary>
        /// The lazy group and Singleline option make each match one ruby element, even when it
        /// spans line breaks.
        /// </summary>
        private readonly Regex RUBY_REG = new Regex("(<ruby>(.*?)</ruby>)", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// This matches the property's default, so SetText has a converter before RubyConverter is
        /// ever set. The change callback does not run for a default value.
        /// </summary>
        private IRubyConverter _converter = RubyConverters.GeneralLyricConverter;

        public RubyTextBlock()
        {
            InitializeComponent();
            // Assigning a new collection raises the change callback, which hands the collection to
            // the display element.
            TextDecorations = new TextDecorationCollection();
        }

        /// <summary>
        /// Walks the ruby matches in order, with inx marking the end of the text already copied. A
        /// gap before a match is wrapped in op and ed, then the match is copied unchanged. For
        /// example, ab&lt;ruby&gt;x&lt;/ruby&gt;c gives op, ab, ed, &lt;ruby&gt;x&lt;/ruby&gt;, op,
        /// c, ed. Empty input gives empty output.
        /// </summary>
        private string PatchNonRubyTextWithOutline(string html, string op, string ed)
        {
            StringBuilder sb = new StringBuilder();
            int inx = 0;
            foreach (Match n in RUBY_REG.Matches(html))
            {
                if (n.Index > inx)
                {
                    sb.Append(op).Append(html.Substring(inx, n.Index - inx)).Append(ed).Append(html.Substring(n.Index, n.Length));
                    inx = n.Index + n.Length;
                }
                else
                { 
                    // A match that starts right at inx has no plain text before it, so it is
                    // copied without wrapping.
                    sb.Append(html.Substring(n.Index, n.Length));
                    inx += n.Length;
                }
                
            }
            // Any text after the last match, or the whole string when there is no match, is
            // wrapped as plain text.
            if (inx != html.Length)
            {
                sb.Append(op).Append(html.Substring(inx)).Append(ed);
            }
            return sb.ToString();
        }
    }
}
