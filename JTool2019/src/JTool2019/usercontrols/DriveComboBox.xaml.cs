/*
 * Fills the combo box with one row per drive from DriveInfo.GetDrives, sorted by name. Each row is
 * a StackPanel holding a drive-type icon at child 0 and a text such as "C:" or "C: [label]" at
 * child 1. Drive and the selection stay linked through that text: selecting a row sets Drive to
 * the text's first two characters. Setting Drive selects the first row whose text starts with
 * Drive's first letter. Refresh rebuilds the rows and reselects the drive that was current.
 */
using JTool.Internal;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace System.Windows.Controls
{
    [Description("The DriveComboBox is used to display all drives in the system.")]
    [DefaultProperty("Drive")]
    public partial class DriveComboBox : ComboBox
    {
        /// <summary>
        /// Gap between each drive icon and its text.
        /// </summary>
        private readonly Thickness PADDING = new Thickness(5, 0, 0, 0);

        private readonly IconFactory ICON = new IconFactory();

        /// <summary>
        /// The default is the whole working-directory path, of which SetDrive uses only the first
        /// letter. The callback does not run for the default, so the constructor's Refresh makes
        /// the first selection.
        /// </summary>
        public static readonly DependencyProperty DriveProperty = DependencyProperty.Register("Drive", typeof(string), typeof(DriveComboBox), new PropertyMetadata(Environment.CurrentDirectory, OnDriveChanged));

        //驱动器变化事件
        private static void OnDriveChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue as string;
            if (value == null || value.Length == 0)
            {
                return;
            }
            (sender as DriveComboBox)?.SetDrive(value);
        }

        //驱动器
        private void SetDrive(string drive)
        {
            // Only the first character is matched, uppercased: "d:\data" selects "D: [label]". The
            // casts depend on the row layout built in RefreshDriveInfo. With no match, the
            // selection is left as it was.
            var name = drive.Substring(0, 1).ToUpper();
            foreach (var item in base.Items)
            {
                if (((item as ComboBoxItem).Content as StackPanel).Children[1] is TextBlock block && block.Text.StartsWith(name))
                {
                    SelectedItem = item;
                    return;
                }
            }
            InvalidateVisual();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (this.SelectedItem != null)
            {
                // Cuts a label suffix back to the bare drive, so "C: [System]" gives "C:". Setting
                // Drive reenters SetDrive, which finds the row already selected, so no further
                // selection change follows.
                Drive = (((this.SelectedItem as ComboBoxItem).Content as StackPanel).Children[1] as TextBlock).Text.Substring(0, 2);
            }
        }

        [Description("Get or set the selected drive.")]
        public string Drive
        {
            get { return (string)GetValue(DriveProperty); }
            set { SetValue(DriveProperty, value); }
        }

        private static void OnDisplayVolumeLabelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DriveComboBox)?.Refresh();
        }

        /// <summary>
        /// Read when the rows are built, so the change callback rebuilds them through Refresh.
        /// </summary>
        public static readonly DependencyProperty DisplayVolumeLabelProperty = DependencyProperty.Register("DisplayVolumeLabel", typeof(bool), typeof(DriveComboBox), new PropertyMetadata(true, OnDisplayVolumeLabelChanged));
        //显示驱动器名称标签
        [Description("Get or set to display the drive label or not.")]
        public bool DisplayVolumeLabel
        {
            get { return (bool)GetValue(DisplayVolumeLabelProperty); }
            set { SetValue(DisplayVolumeLabelProperty, value); }
        }

        [Browsable(false)]
        public new bool IsEditable
        {
            // These flags are fixed: the hiding properties ignore writes, and InitializeStyle sets
            // the base values.
            get { return false; }
            set { }
        }

        [Browsable(false)]
        public new bool IsReadOnly
        {
            get { return true; }
            set { }
        }

        [Browsable(false)]
        public new ItemCollection Items
        {
            // Returns null to outside callers; the class itself works on base.Items.
            get { return null; }
            set { }
        }

        public DriveComboBox()
        {
            InitializeComponent();
            InitializeStyle();
            // RefreshDriveInfo builds the rows. Refresh then rebuilds them and selects the drive
            // of the default Drive value.
            RefreshDriveInfo();
            Refresh();
        }

        //初始化样式
        private void InitializeStyle()
        {
            base.IsEditable = false;
            base.IsReadOnly = true;
            // Icon edge is line spacing times font size, truncated to an int, as in
            // OnPropertyChanged.
            ICON.Size = (int)(FontFamily.LineSpacing * FontSize);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "FontFamily" || e.Property.Name == "FontSize")
            {
                ICON.Size = (int)(FontFamily.LineSpacing * FontSize);
                Refresh();
            }
            base.OnPropertyChanged(e);
        }

        public void Refresh()
        {
            // Drive is read before the rebuild, because the old rows and selection are discarded.
            var drive = Drive;
            RefreshDriveInfo();
            SetDrive(drive);
        }

        //刷新驱动器信息
        private void RefreshDriveInfo()
        {
            base.Items.Clear();
            // Drives are ordered by Name, such as "C:\" before "D:\".
            foreach (var info in from x in DriveInfo.GetDrives() orderby x.Name select x)
            {
                var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal
                };
                panel.Children.Add(GetDriveIcon(info));
                panel.Children.Add(BuildDriveText(info));
                base.Items.Add(
                    new ComboBoxItem
                    {
                        Content = panel
                    });
            }
        }

        private Shape GetDriveIcon(DriveInfo info)
        {
            // Any DriveType not listed here, including Unknown, gets the UnknownDrive icon.
            switch (info.DriveType)
            {
                case DriveType.NoRootDirectory:
                    return ICON.GetIcon(IconFactoryType.NoRootDrive);
                case DriveType.Removable:
                    return ICON.GetIcon(IconFactoryType.RemovableDisk);
                case DriveType.Fixed:
                    return ICON.GetIcon(IconFactoryType.HardDisk);
                case DriveType.Network:
                    return ICON.GetIcon(IconFactoryType.NetworkStorage);
                case DriveType.CDRom:
                    return ICON.GetIcon(IconFactoryType.DiscDrive);
                case DriveType.Ram:
                    return ICON.GetIcon(IconFactoryType.RAMDisk);
                default:
                    return ICON.GetIcon(IconFactoryType.UnknownDrive);
            }
        }

        private TextBlock BuildDriveText(DriveInfo info)
        {
            // info.Name, such as "C:\", is cut to "C:", the form that Drive and SetDrive use.
            var block = new TextBlock()
            {
                Text = info.Name.Substring(0, 2),
                Padding = PADDING
            };
            try
            {
                // A drive that is not ready gets no label, and an IOException while reading the
                // label leaves the bare "C:" text.
                if (DisplayVolumeLabel && info.IsReady)
                {
                    block.Text = block.Text + " [" + info.VolumeLabel + "]";
                }
            }
            catch (IOException)
            {
            }
            return block;
        }
    }
}
