/*
 * Window that previews colour operations on two colours held in one Coloration instance. Clicking
 * a swatch opens a picker dialog, and the random buttons replace one or both colours. Each of
 * these paths ends in CalculateColor, which repaints every preview brush from the current pair.
 * The three sliders refresh only their own previews through CalculateColorX, CalculateColorY and
 * CalculateColorR. CalculateColor also calls those three, so the slider previews follow colour
 * changes too. Every preview writes into the element's existing SolidColorBrush, so each target
 * element must carry one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JTool.Media;

namespace JToolTest
{
    public partial class ColorTest : Window
    {
        /// <summary>
        /// Shared by the random buttons, so successive clicks draw from one seeded sequence instead
        /// of creating a new generator each time.
        /// </summary>
        private readonly Random _r = new Random();
        /// <summary>
        /// Holds the primary and secondary colours. CalculateColor reads its Mixed, Glossy,
        /// Background, Text, Bright, Middle and Dark colours after every change.
        /// </summary>
        private readonly Coloration _color = new Coloration(ColorExtension.FromString("#e2c0c0"), ColorExtension.FromString("#c4bcdf"));

        public ColorTest()
        {
            InitializeComponent();
            // Paints all previews once, so the window opens showing the initial pair.
            CalculateColor();
        }

        private void Color1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IColorDialog dialog;

            // The left button opens ColorPickerDialog. Any other button, such as right or middle,
            // opens ColorDialog.
            if (e.ChangedButton == MouseButton.Left)
            {
                dialog = new ColorPickerDialog();
            }
            else
            {
                dialog = new ColorDialog();
            }

            // Seeds the dialog with the current colour so it opens on that value.
            dialog.Color = _color.PrimaryColor;

            // ShowDialog returns a nullable bool, and only true commits the choice. False or null
            // leaves both the colour and the previews untouched.
            if (dialog.ShowDialog() == true)
            {
                _color.PrimaryColor = dialog.Color;
                CalculateColor();
            }
        }

        /// <summary>
        /// Same flow as the primary swatch, but it reads and writes SecondaryColor.
        /// </summary>
        private void Color2_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IColorDialog dialog;

            if (e.ChangedButton == MouseButton.Left)
            {
                dialog = new ColorPickerDialog();
            }
            else
            {
                dialog = new ColorDialog();
            }

            dialog.Color = _color.SecondaryColor;

            if (dialog.ShowDialog() == true)
            {
                _color.SecondaryColor = dialog.Color;
                CalculateColor();
            }
        }

        private void Random1_Click(object sender, RoutedEventArgs e)
        {
            // The range includes negative integers, so all bits of the value passed to
            // ColorExtension.FromArgb can vary, including the top byte.
            _color.PrimaryColor = ColorExtension.FromArgb(_r.Next(int.MinValue, int.MaxValue));
            CalculateColor();
        }

        private void Random2_Click(object sender, RoutedEventArgs e)
        {
            _color.SecondaryColor = ColorExtension.FromArgb(_r.Next(int.MinValue, int.MaxValue));
            CalculateColor();
        }

        private void RandomAll_Click(object sender, RoutedEventArgs e)
        {
            // One three-byte buffer is reused. NextBytes overwrites all three entries and
            // Color.FromRgb copies them, so the second fill does not alter the primary colour.
            var b = new byte[3];

            _r.NextBytes(b);
            // Color.FromRgb sets alpha to 255, so both colours produced by this button are always
            // opaque.
            _color.PrimaryColor = Color.FromRgb(b[0], b[1], b[2]);

            _r.NextBytes(b);
            _color.SecondaryColor = Color.FromRgb(b[0], b[1], b[2]);

            CalculateColor();
        }

        /// <summary>
        /// Each slider handler refreshes only the previews that depend on that slider, not the
        /// whole window.
        /// </summary>
        private void X_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CalculateColorX();
        }

        private void Y_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CalculateColorY();
        }

        private void R_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CalculateColorR();
        }

        /// <summary>
        /// Repaints every preview from the current pair, so call it after any change to
        /// PrimaryColor or SecondaryColor. The as-casts assume each target's Background or
        /// Foreground is a SolidColorBrush; any other brush makes the cast null and the assignment
        /// throws.
        /// </summary>
        private void CalculateColor()
        {
            (color1.Background as SolidColorBrush).Color = _color.PrimaryColor;
            (color2.Background as SolidColorBrush).Color = _color.SecondaryColor;

            (bright1Flag.Content, bright1Value.Content) = _color.PrimaryColor.GetBrightestTricolor();
            (bright2Flag.Content, bright2Value.Content) = _color.SecondaryColor.GetBrightestTricolor();
            (dark1Flag.Content, dark1Value.Content) = _color.PrimaryColor.GetDarkestTricolor();
            (dark2Flag.Content, dark2Value.Content) = _color.SecondaryColor.GetDarkestTricolor();

            (invert1.Background as SolidColorBrush).Color = _color.PrimaryColor.Invert(AlphaCalculation.UseSource);
            (invert2.Background as SolidColorBrush).Color = _color.SecondaryColor.Invert(AlphaCalculation.UseSource);

            (complementary1.Background as SolidColorBrush).Color = _color.PrimaryColor.Complementary(AlphaCalculation.UseSource);
            (complementary2.Background as SolidColorBrush).Color = _color.SecondaryColor.Complementary(AlphaCalculation.UseSource);

            (desaturate1.Background as SolidColorBrush).Color = _color.PrimaryColor.Desaturate(AlphaCalculation.UseSource);
            (desaturate2.Background as SolidColorBrush).Color = _color.SecondaryColor.Desaturate(AlphaCalculation.UseSource);

            (grayscale1.Background as SolidColorBrush).Color = _color.PrimaryColor.Grayscale(AlphaCalculation.UseSource);
            (grayscale2.Background as SolidColorBrush).Color = _color.SecondaryColor.Grayscale(AlphaCalculation.UseSource);

            (add.Background as SolidColorBrush).Color = _color.PrimaryColor.Add(_color.SecondaryColor, out var addOf, AlphaCalculation.Calculated);
            // The out flag returned by Add is shown as the label's content.
            addOverflow.Content = addOf;

            (sub.Background as SolidColorBrush).Color = _color.PrimaryColor.Subtract(_color.SecondaryColor, out var subUf, AlphaCalculation.Calculated);
            subUnderflow.Content = subUf;

            (multipy.Background as SolidColorBrush).Color = _color.PrimaryColor.Multiply(_color.SecondaryColor, AlphaCalculation.Calculated);

            // The slider-driven previews also start from PrimaryColor, so they are recomputed here
            // with the sliders' current values.
            CalculateColorX();
            CalculateColorY();
            CalculateColorR();

            CalculateDifference();

            (mixed.Background as SolidColorBrush).Color = _color.MixedColor;

            (glossy1.Background as SolidColorBrush).Color = _color.PrimaryGlossyColor;
            (glossy2.Background as SolidColorBrush).Color = _color.SecondaryGlossyColor;
            (glossy3.Background as SolidColorBrush).Color = _color.MixedGlossyColor;

            (bg1.Background as SolidColorBrush).Color = _color.PrimaryBackgroundColor;
            (bg2.Background as SolidColorBrush).Color = _color.SecondaryBackgroundColor;
            (bg3.Background as SolidColorBrush).Color = _color.MixedBackgroundColor;

            (fg1.Foreground as SolidColorBrush).Color = _color.PrimaryTextColor;
            (fg2.Foreground as SolidColorBrush).Color = _color.SecondaryTextColor;
            (fg3.Foreground as SolidColorBrush).Color = _color.MixedTextColor;

            (bright1.Background as SolidColorBrush).Color = _color.PrimaryBrightColor;
            (bright2.Background as SolidColorBrush).Color = _color.SecondaryBrightColor;
            (bright3.Background as SolidColorBrush).Color = _color.MixedBrightColor;

            (middle1.Background as SolidColorBrush).Color = _color.PrimaryMiddleColor;
            (middle2.Background as SolidColorBrush).Color = _color.SecondaryMiddleColor;
            (middle3.Background as SolidColorBrush).Color = _color.MixedMiddleColor;

            (dark1.Background as SolidColorBrush).Color = _color.PrimaryDarkColor;
            (dark2.Background as SolidColorBrush).Color = _color.SecondaryDarkColor;
            (dark3.Background as SolidColorBrush).Color = _color.MixedDarkColor;
        }

        /// <summary>
        /// The cast to byte drops the fraction of the slider value, so 12.7 is applied as 12.
        /// </summary>
        private void CalculateColorX()
        {
            (addX.Background as SolidColorBrush).Color = _color.PrimaryColor.Add((byte)x.Value, out var addXOf, AlphaCalculation.UseSource);
            addXOverflow.Content = addXOf;

            // subX may not exist yet if the x slider raises ValueChanged while the window is still
            // loading. Returning here skips only the subtract preview; the add preview above is
            // already updated.
            if (subX is null)
            {
                return;
            }

            (subX.Background as SolidColorBrush).Color = _color.PrimaryColor.Subtract((byte)x.Value, out var subXUf, AlphaCalculation.UseSource);
            subXUnderflow.Content = subXUf;
        }

        /// <summary>
        /// Passes the y slider value unchanged as a double factor and shows the overflow flag that
        /// Multiply reports.
        /// </summary>
        private void CalculateColorY()
        {
            (multipyY.Background as SolidColorBrush).Color = _color.PrimaryColor.Multiply(y.Value, out var multipyYOf, AlphaCalculation.UseSource);
            multipyYOverflow.Content = multipyYOf;
        }

        /// <summary>
        /// Uses the r slider value as the mix amount between the primary and secondary colours.
        /// </summary>
        private void CalculateColorR()
        {
            (mix.Background as SolidColorBrush).Color = _color.PrimaryColor.Mix(_color.SecondaryColor, r.Value, AlphaCalculation.Averaged);
        }

        /// <summary>
        /// Format P2 multiplies by 100 and keeps two decimals, so 0.1234 appears as 12.34 % in the
        /// current culture's percent pattern.
        /// </summary>
        private void CalculateDifference()
        {
            diffRGB.Content = _color.PrimaryColor.RgbDifference(_color.SecondaryColor).ToString("P2");
            diffARGB.Content = _color.PrimaryColor.ArgbDifference(_color.SecondaryColor).ToString("P2");
            diffHSL.Content = _color.PrimaryColor.HslDifference(_color.SecondaryColor).ToString("P2");
        }
    }
}
