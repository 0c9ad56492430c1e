using System;
using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// MathTest.xaml 的交互逻辑
    /// </summary>
    public partial class MathTest : Window
    {
        public MathTest()
        {
            InitializeComponent();
        }

        private void Convert_Click(object sender, RoutedEventArgs e)
        {
            // Invalid text shows a message instead of throwing; parsing follows the current
            // culture's number format.
            result.Text = double.TryParse(degree.Text, out var d) ? d.DegreeToRadian().ToString() : "Not a number";
        }
    }
}
