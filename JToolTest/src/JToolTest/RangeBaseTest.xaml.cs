using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// RangeBaseTest.xaml 的交互逻辑
    /// </summary>
    public partial class RangeBaseTest : Window
    {
        /// <summary>
        /// Only the XAML controls are tested here, so there is no code-behind logic.
        /// </summary>
        public RangeBaseTest()
        {
            InitializeComponent();
        }
    }
}
