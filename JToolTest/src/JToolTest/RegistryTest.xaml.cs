using Microsoft.Win32;
using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// RegistryTest.xaml 的交互逻辑
    /// </summary>
    public partial class RegistryTest : Window
    {
        public RegistryTest()
        {
            InitializeComponent();
        }

        private void Write_Click(object sender, RoutedEventArgs e)
        {
            // Both coordinates must parse before anything is written to the registry.
            if (!double.TryParse(x.Text, out var px) || !double.TryParse(y.Text, out var py))
            {
                result.Text = "X and Y must be numbers";
                return;
            }

            // CreateSubKey opens the key if it already exists; it is disposed when the method
            // ends.
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\JToolTest");
            RegistryExtension.SetObject(key, new Point(px, py));
            // Reading it back shows the round trip.
            result.Text = "Read back: " + RegistryExtension.GetObject<Point>(key);
        }
    }
}
