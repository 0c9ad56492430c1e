using JTool.Helpers;
using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// ScreenTest.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenTest : Window
    {
        public ScreenTest()
        {
            InitializeComponent();
        }

        private void Screens_Click(object sender, RoutedEventArgs e)
        {
            // Output is appended, and nothing clears earlier lines.
            list.Items.Add($"Count: {ScreenHelper.Count}");
            foreach (var screen in ScreenHelper.Screens) list.Items.Add(screen);
        }

        private void ByNumber_Click(object sender, RoutedEventArgs e)
        {
            // GetScreen may return null for a number with no screen.
            if (int.TryParse(number.Text, out var n)) Show($"Screen {n}", ScreenHelper.GetScreen(n));
            else list.Items.Add("Not a number");
        }

        private void ByWindow_Click(object sender, RoutedEventArgs e) => Show("This window", ScreenHelper.GetScreen(this));

        private void ByCursor_Click(object sender, RoutedEventArgs e) => Show("Cursor", ScreenHelper.GetScreenByCursor());

        /// <summary>
        /// A null Rect prints as "null" rather than an empty string.
        /// </summary>
        private void Show(string what, Rect? screen) => list.Items.Add($"{what}: {screen?.ToString() ?? "null"}");
    }
}
