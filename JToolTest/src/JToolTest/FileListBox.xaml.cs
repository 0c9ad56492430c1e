using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JTool.Texts;

namespace JToolTest
{
    /// <summary>
    /// FileListBox.xaml 的交互逻辑
    /// </summary>
    public partial class FileListBox : Window
    {
        private static readonly DependencyPropertyDescriptor DRIVE =
            DependencyPropertyDescriptor.FromProperty(DriveComboBox.DriveProperty, typeof(DriveComboBox));

        private readonly Pattern _pattern = new Pattern();

        public FileListBox()
        {
            InitializeComponent();
            // The descriptor keeps a strong reference to the handler, so it is removed on Closed
            // to let the window be collected.
            DRIVE.AddValueChanged(drive, Drive_Changed);
            Closed += (s, e) => DRIVE.RemoveValueChanged(drive, Drive_Changed);
            ShowFiles();
        }

        private void Drive_Changed(object sender, EventArgs e) => dir.Path = drive.Drive + "\\";

        private void Dir_PathChanged(object sender, EventArgs e) => ShowFiles();

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            _pattern.Text = filter.Text;
            ShowFiles();
        }

        private void ShowFiles()
        {
            try
            {
                // TrimEnd plus "\\" leaves exactly one trailing separator, e.g. both "C:" and
                // "C:\\" become "C:\". Only file names are matched against the pattern.
                files.ItemsSource = Directory.GetFiles(dir.Path.TrimEnd('\\') + "\\")
                    .Select(Path.GetFileName)
                    .Where(f => _pattern.Match(f))
                    .ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // A missing or unreadable directory (DirectoryNotFoundException is an IOException)
                // is shown as the list's only item instead of being thrown.
                files.ItemsSource = new[] { e.Message };
            }
        }
    }
}
