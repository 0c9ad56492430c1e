/*
 * A modal ARGB color editor built from four sliders. Bar_ValueChanged truncates the slider values
 * to bytes and paints the live swatch that the Color getter reads. When GradientTrackBar is on, it
 * also repaints each slider's background as a gradient over that slider's own channel. Setting
 * Color records the starting color in a separate swatch and moves the sliders, and clicking that
 * swatch copies it back into the live swatch. OK and Cancel set DialogResult, which callers read
 * after ShowDialog.
 */
using System.Windows.Media;

using C = System.Windows.Controls;

namespace System.Windows
{
    /// <summary>
    /// Interaction logic for ColorDialog.xaml
    /// </summary>
    public partial class ColorDialog : Window, IColorDialog
    {
        /// <summary>
        /// Gets or sets the selected color.
        /// </summary>
        public Color Color
        {
            // Reads the live swatch, so it reflects the last slider change or click on the initial
            // swatch.
            get => (color.Background as SolidColorBrush).Color;
            set
            {
                (initColor.Background as SolidColorBrush).Color = value;
                // The live swatch is not written here; it changes when Bar_ValueChanged runs for
                // these sliders.
                alpha.Value = value.A;
                red.Value = value.R;
                green.Value = value.G;
                blue.Value = value.B;
            }
        }
        public bool GradientTrackBar
        {
            get => _gradientTrackBar;
            set
            {
                // An unchanged flag skips a redundant rebuild; turning the flag on paints
                // gradients from the current slider values at once.
                if (_gradientTrackBar == value) return;
                _gradientTrackBar = value;
                if (value) UpdateTrackBarBackground(
                    (byte)alpha.Value, (byte)red.Value, (byte)green.Value, (byte)blue.Value);
                else ClearTrackBarBackground();
            }
        }
        private bool _gradientTrackBar = true;


        public ColorDialog()
        {
            InitializeComponent();
        }

        //
        // Helper methods
        //

        private void UpdateTrackBarBackground(byte a, byte r, byte g, byte b)
        {
            // Each bar spans its own channel from 0 to 255, left to right (angle 0), while the
            // other channels keep their current values; the alpha bar runs from fully transparent
            // to opaque in the current RGB. For example, at A=255, R=200, G=0, B=0 the green bar
            // fades from (200,0,0) to (200,255,0).
            alpha.Background = new LinearGradientBrush(Color.FromArgb(0, r, g, b), Color.FromArgb(255, r, g, b), 0);
            red.Background = new LinearGradientBrush(Color.FromArgb(a, 0, g, b), Color.FromArgb(a, 255, g, b), 0);
            green.Background = new LinearGradientBrush(Color.FromArgb(a, r, 0, b), Color.FromArgb(a, r, 255, b), 0);
            blue.Background = new LinearGradientBrush(Color.FromArgb(a, r, g, 0), Color.FromArgb(a, r, g, 255), 0);
        }
        private void ClearTrackBarBackground()
        {
            // Null removes the gradients; the _gradientTrackBar check in Bar_ValueChanged keeps
            // them from being repainted.
            alpha.Background = red.Background = green.Background = blue.Background = null;
        }

        //
        // GUI events
        //

        private void Bar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The casts truncate, so a slider at 127.9 yields 127, and the swatch and gradients
            // see only whole byte values.
            var a = (byte)alpha.Value;
            var r = (byte)red.Value;
            var g = (byte)green.Value;
            var b = (byte)blue.Value;

            (color.Background as SolidColorBrush).Color = Color.FromArgb(a, r, g, b);
            if (_gradientTrackBar) UpdateTrackBarBackground(a, r, g, b);
        }
        /// <summary>
        /// Copies the starting color back into the live swatch, which is what the Color getter
        /// returns.
        /// </summary>
        private void InitColor_MouseUp(object sender, Input.MouseButtonEventArgs e)
        {
            (color.Background as SolidColorBrush).Color = (initColor.Background as SolidColorBrush).Color;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is the answer ShowDialog hands back to the caller.
            DialogResult = true;
            Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        //
        // INTERFACE : IColorDialog
        //
        bool? IColorDialog.ShowDialog() => ShowDialog();
    }
}
