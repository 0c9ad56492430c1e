using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace JToolTest
{
    /// <summary>
    /// DialogTest.xaml 的交互逻辑
    /// </summary>
    public partial class DialogTest : Window
    {
        private Color _color = Colors.White;

        public DialogTest()
        {
            InitializeComponent();
        }

        private void Font_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new FontDialog { Owner = this };
            if (dialog.ShowDialog() != true) return;

            // A null effects list is shown as "none"; otherwise the locations are joined with " +
            // ".
            var effects = dialog.FontEffects == null ? "none" : string.Join(" + ", dialog.FontEffects.Select(d => d.Location));
            result.Text = $"{dialog.Font}, {dialog.FontSize}, {dialog.FontStyle}, {dialog.FontWeight}, effects: {effects}";
        }

        private void Color_Click(object sender, RoutedEventArgs e) => ShowColor(new ColorDialog { Owner = this });

        private void ColorPicker_Click(object sender, RoutedEventArgs e) => ShowColor(new ColorPickerDialog { Owner = this });

        /// <summary>
        /// The dialog starts from the last accepted colour. Cancelling leaves _color and the
        /// display unchanged.
        /// </summary>
        private void ShowColor(IColorDialog dialog)
        {
            dialog.Color = _color;
            if (dialog.ShowDialog() != true) return;

            _color = dialog.Color;
            result.Text = _color.ToString();
            swatch.Fill = new SolidColorBrush(_color);
        }
    }
}
