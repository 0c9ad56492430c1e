/*
 * Serves as a launcher for the test windows. Each click handler builds a new window of one test
 * type and shows it without keeping a reference, so repeated clicks open separate instances. The
 * constructor hands the `service` element to UacHelper.RequireUac, together with a handler that
 * opens the Windows-service test.
 */
using JTool.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace JToolTest
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because that call creates `service`. The
            // lambda ignores its arguments and builds a fresh WindowsServiceTest on every call.
            UacHelper.RequireUac(service, (s, e) => new WindowsServiceTest().Show());
        }

        private void FileListBox_Click(object sender, RoutedEventArgs e) => new FileListBox().Show();
        private void IconFactory_Click(object sender, RoutedEventArgs e) => new IconFactoryTest().Show();

        private void MediaPlayer_Click(object sender, RoutedEventArgs e) => new MediaPlayerTest().Show();
        private void Playlist_Click(object sender, RoutedEventArgs e) => new PlaylistTest().Show();

        private void Color_Click(object sender, RoutedEventArgs e) => new ColorTest().Show();
        private void RangeBase_Click(object sender, RoutedEventArgs e) => new RangeBaseTest().Show();
        private void Math_Click(object sender, RoutedEventArgs e) => new MathTest().Show();

        private void Borderless_Click(object sender, RoutedEventArgs e) => new BorderlessTest().Show();
        private void Lyric_Click(object sender, RoutedEventArgs e) => new LyricTest().Show();

        private void Registry_Click(object sender, RoutedEventArgs e) => new RegistryTest().Show();
        private void Dialog_Click(object sender, RoutedEventArgs e) => new DialogTest().Show();
        private void Hotkey_Click(object sender, RoutedEventArgs e) => new HotkeyTest().Show();
        private void Screen_Click(object sender, RoutedEventArgs e) => new ScreenTest().Show();
    }
}
