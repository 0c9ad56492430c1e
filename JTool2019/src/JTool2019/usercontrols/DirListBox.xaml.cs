/*
 * Lists a directory's chain of ancestors followed by its immediate subdirectories, each row
 * indented by depth and marked with an open or closed folder icon. Setting Path runs SetPath,
 * which rebuilds the _dir list of full paths and the _level depth, redraws the rows through
 * Refresh, and raises PathChanged when the normalized path differs. Rows in base.Items are built
 * one-to-one from _dir, so a selected index maps straight back to a path. A double-click or touch
 * sets Path to that entry, and SetFocusItem then picks the selection by FocusMode, using the path
 * navigated from. BasePath only forwards its value to Path.
 */
using JTool.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace System.Windows.Controls
{
    [Description("The DirListBox is used to display all sub-folders in specified path.")]
    [DefaultEvent("PathChanged")]
    [DefaultProperty("Path")]
    public partial class DirListBox : ListBox
    {
        /// <summary>
        /// Gap between each row's icon and its name text.
        /// </summary>
        private readonly Thickness PADDING = new Thickness(5, 0, 0, 0);

        /// <summary>
        /// One icon source shared by all rows; its Size follows the font, as set in InitStyle and
        /// OnPropertyChanged.
        /// </summary>
        private readonly IconFactory ICON = new IconFactory();

        //列表项内边距
        private static void OnItemPaddingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DirListBox)?.SetItemPadding((double)e.NewValue);
        }

        //列表项内边距
        private void SetItemPadding(double value)
        {
            // Negative values become 0, and the same value goes on all four sides of _padding, the
            // base margin of every row before depth indentation.
            if (value < 0)
            {
                value = 0;
            }
            _padding.Left = _padding.Right = _padding.Bottom = _padding.Top = value;
            // Rows hold copies of _padding as their Margin, so they must be rebuilt to pick up the
            // change.
            Refresh();
        }

        public static readonly DependencyProperty ItemPaddingProperty = DependencyProperty.Register("ItemPadding", typeof(double), typeof(DirListBox), new PropertyMetadata(2.0, OnItemPaddingChanged));
        [DefaultValue(2.0)]
        [Description("Get or set the padding space between items.")]
        public double ItemPadding
        {
            get {return (double)GetValue(ItemPaddingProperty);}
            set {SetValue(ItemPaddingProperty,value);}
        }

        private static void OnLevelPaddingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DirListBox)?.Refresh();
        }

        /// <summary>
        /// Extra left margin per depth step. Refresh multiplies it by depth minus one, so "C:" rows
        /// get none.
        /// </summary>
        public static readonly DependencyProperty LevelPaddingProperty = DependencyProperty.Register("LevelPadding", typeof(double), typeof(DirListBox), new PropertyMetadata(5.0, OnLevelPaddingChanged));
        [DefaultValue(5.0)]
        [Description("Get or set the indentation of each depth of directories.")]
        public double LevelPadding
        {
            get { return (double)GetValue(LevelPaddingProperty); }
            set { SetValue(LevelPaddingProperty, value); }
        }

        //基础路径修改事件
        private static void OnBasePathChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue as string;
            // Empty or one-character values are ignored. Anything else is handed to Path, and
            // BasePath does nothing else.
            if (value == null || value.Length <= 1)
            {
                return;
            }
            var box = sender as DirListBox;
            if (box != null)
            {
                box.Path = value;
            }
        }

        public static readonly DependencyProperty BasePathProperty = DependencyProperty.Register("BasePath", typeof(string), typeof(DirListBox), new PropertyMetadata(Environment.CurrentDirectory, OnBasePathChanged));
        //基础路径
        [Description("Get or set the base directory.")]
        public string BasePath
        {
            get { return GetValue(BasePathProperty) as string; }
            set { SetValue(BasePathProperty,value); }
        }

        //当前路径修改事件
        private static void OnPathChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue as string;
            // Empty and one-character paths are dropped, leaving the list as it was.
            if (value == null || value.Length <= 1)
            {
                return;
            }
            (sender as DirListBox)?.SetPath(value);
        }

        //当前路径
        protected virtual void SetPath(string path, bool refresh = false)
        {
            // The raw input is compared with _last, which ends with a separator. An input of
            // "C:\Users" against a _last of "C:\Users\" therefore still rebuilds, and the later
            // comparison then suppresses PathChanged. The refresh flag forces a rebuild from the
            // constructor.
            if (path == _last && !refresh)
            {
                return;
            }
            // Trailing separators are removed so that ParsePath makes no empty last segment:
            // "C:\Users\Me\" gives "C:", "C:\Users" and "C:\Users\Me".
            path = path.TrimEnd(SPLITTER);
            _dir.Clear();
            _dir.AddRange(ParsePath(path));
            try
            {
                // The separator is added back before listing, so a drive root "C:" is enumerated
                // as "C:\". The children come back as full paths sorted by string. If the
                // directory cannot be read (IOException or UnauthorizedAccessException), only the
                // ancestor rows remain.
                _dir.AddRange(from x in Directory.GetDirectories(path = path + SPLITTER) orderby x select x);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            // Measured with the trailing separator, so the empty last segment counts: "C:\Users\"
            // gives 3, one more than the depth of "C:\Users". Refresh uses this to tell ancestors
            // (depth below _level) from children (depth equal to it).
            _level = GetDirLevel(path);
            Refresh();
            // The comparison is in normalized form, so "C:\Users" and "C:\Users\" count as one
            // location and raise PathChanged once.
            if (path != _last)
            {
                _last = path;
                PathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        //当前路径修改后发生
        [Description("Occurs when the current directory has changed.")]
        public event EventHandler PathChanged;

        public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(string), typeof(DirListBox), new PropertyMetadata(Environment.CurrentDirectory, OnPathChanged));
        [Description("Get or set the current directory.")]
        public string Path
        {
            get { return GetValue(PathProperty) as string; }
            set { SetValue(PathProperty,value); }
        }

        //焦点目录项跳转方式
        public static readonly DependencyProperty FocusModeProperty = DependencyProperty.Register("FocusMode", typeof(DirListBoxFocusMode), typeof(DirListBox), new PropertyMetadata(DirListBoxFocusMode.SelectCurrentDir));
        /// <summary>
        /// Read only by SetFocusItem after a user navigation; changing it has no immediate effect.
        /// </summary>
        [DefaultValue(DirListBoxFocusMode.SelectCurrentDir)]
        [Description("Get or set the focus mode after the path has changed.")]
        public DirListBoxFocusMode FocusMode
        {
            get { return (DirListBoxFocusMode)GetValue(FocusModeProperty); }
            set { SetValue(FocusModeProperty, value); }
        }

        //隐藏和重写 listbox 的一些属性

        [Browsable(false)]
        public new string DisplayMemberPath
        {
            get { return null; }
        }

        /// <summary>
        /// These new members hide ListBox's members only for code typed as DirListBox. The control
        /// fills base.Items itself from _dir.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        public new System.Collections.IEnumerable ItemsSource
        {
            get { return null; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ItemCollection Items
        {
            get { return null; }
        }

        [Browsable(false)]
        public new string SelectedValuePath
        {
            get { return null; }
        }

        [Browsable(false)]
        public new SelectionMode SelectionMode
        {
            get { return SelectionMode.Single; }
        }

        //初始化
        public DirListBox()
        {
            this.InitializeComponent();
            InitStyle();
            // Path's default value does not trigger OnPathChanged, so the list is first built
            // here, with the refresh flag forced.
            SetPath(Environment.CurrentDirectory, true);
        }

        private void InitStyle()
        {
            // The icon edge is line spacing times font size, truncated: 1.2 × 12 = 14.4 gives 14.
            ICON.Size = (int)(FontFamily.LineSpacing * FontSize);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A match on the property name keeps the icon size in step with font changes. The rows
            // are rebuilt so that existing icons are replaced.
            if (e.Property.Name == "FontFamily" || e.Property.Name == "FontSize")
            {
                ICON.Size = (int)(FontFamily.LineSpacing * FontSize);
                this.Refresh();
            }
            base.OnPropertyChanged(e);
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                // base.Items and _dir share indices, so the selected row maps to its path. Setting
                // Path runs SetPath synchronously through the property callback, so _dir and
                // _level already describe the new location when SetFocusItem runs.
                Path = _dir[SelectedIndex];
                SetFocusItem();
            }
            base.OnTouchUp(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (this.SelectedItem != null && e.ChangedButton == MouseButton.Left)
            {
                Path = _dir[SelectedIndex];
                SetFocusItem();
            }
            base.OnMouseDoubleClick(e);
        }

        //焦点目录项跳转
        private void SetFocusItem()
        {
            // _lastForScroll holds the path navigated from. With SelectLastDir, going up from
            // "C:\Users\Me" to "C:\Users" sets _level to 3; the old path has depth 3, which is at
            // least 3, so it is selected among the new children. Going deeper falls back to
            // selecting Path. ScrollToLastDir selects Path but scrolls the old location into view.
            switch (FocusMode)
            {
                case DirListBoxFocusMode.SelectCurrentDir:
                    SelectDir(Path);
                    break;
                case DirListBoxFocusMode.SelectLastDir:
                    if (GetDirLevel(_lastForScroll) >= _level)
                    {
                        SelectDir(_lastForScroll);
                    } else
                    {
                        SelectDir(Path);
                    }
                    EnsureVisible(_lastForScroll);
                    break;
                case DirListBoxFocusMode.ScrollToLastDir:
                    SelectDir(Path);
                    EnsureVisible(_lastForScroll);
                    break;
            }
            // Updated only after the branches above have used the previous value.
            _lastForScroll = Path;
        }

        //选中目录
        protected virtual void SelectDir(string path)
        {
            // Entries in _dir have no trailing separator, so the lookup trims one. A path not in
            // the list leaves the selection unchanged.
            var index = _dir.IndexOf(path.TrimEnd(SPLITTER));
            if (index >= 0 && index < _dir.Count)
            {
                SelectedIndex = index;
            }
        }

        //展示目录
        protected virtual void EnsureVisible(string path)
        {
            if (path == null)
            {
                return;
            }
            // Cuts the path to its first _level segments, which maps a deeper former location onto
            // the row that contains it. With _level 3 ("C:\Users\"), "C:\Users\Me\Docs" becomes
            // "C:\Users\Me". Paths with fewer segments than _level are skipped.
            var names = path.Split(SPLITTER);
            if (names.Length < _level)
            {
                return;
            }
            path = string.Join(SPLITTER.ToString(), names, 0, _level);
            var index = _dir.IndexOf(path.TrimEnd(SPLITTER));
            if (index >= 0 && index < _dir.Count)
            {
                ScrollIntoView(base.Items[index]);
            }
        }

        //解析目录
        protected virtual string[] ParsePath(string path)
        {
            // Replaces each segment with its running prefix, in place: "C:\Users\Me" becomes "C:",
            // "C:\Users" and "C:\Users\Me", the ancestor rows.
            var names = path.Split(SPLITTER);
            for (var i = 1;i < names.Length;i++)
            {
                names[i] = names[i - 1] + SPLITTER + names[i];
            }
            return names;
        }

        protected int GetDirLevel(string path)
        {
            // Depth is the count of segments: "C:" is 1, "C:\Users" is 2, and null counts as 1.
            return path == null ? 1 : path.Split(SPLITTER).Length;
        }

        //刷新列表
        public virtual void Refresh()
        {
            // The index is saved because every row is recreated rather than updated.
            var index = SelectedIndex;
            base.Items.Clear();
            foreach (var path in _dir)
            {
                var level = GetDirLevel(path);
                // Thickness is a struct, so this copy is widened per row without building up in
                // _padding. With ItemPadding 2 and LevelPadding 5, a row of depth 3 gets a left
                // margin of 2 + 5 × 2 = 12.
                var padding = _padding;
                padding.Left += LevelPadding * (level - 1);
                var panel = new DockPanel
                {
                    Margin = padding
                };
                // Ancestors (depth below _level) get the open-folder icon; the listed
                // subdirectories get the closed one.
                panel.Children.Add(ICON.GetIcon(level < _level ? IconFactoryType.FolderOpen : IconFactoryType.FolderClose));
                panel.Children.Add(new TextBlock
                {
                    Padding=PADDING,
                    Text = ParseDirName(path)
                });
                base.Items.Add(panel);
            }
            SelectedIndex = index;
        }

        //解析目录名称
        protected virtual string ParseDirName(string path)
        {
            // Takes the text after the last separator. "C:" has no separator, so LastIndexOf gives
            // -1 and the whole string is shown.
            var index = path.LastIndexOf(SPLITTER) + 1;
            return path.Substring(index, path.Length - index);
        }

        /// <summary>
        /// Every split, join and trim in this class uses this separator.
        /// </summary>
        private const char SPLITTER = '\\';

        private Thickness _padding = new Thickness(2);

        /// <summary>
        /// Full paths of all rows, ancestors first and then the sorted children; its order matches
        /// base.Items index for index.
        /// </summary>
        private readonly List<string> _dir = new List<string>();

        /// <summary>
        /// Segment count of the current path with its trailing separator, as set in SetPath.
        /// </summary>
        private int _level;

        /// <summary>
        /// Normalized current path with trailing separator, used to skip rebuilds and repeated
        /// PathChanged events.
        /// </summary>
        private string _last;
        /// <summary>
        /// The Path value before the latest user navigation, used by SetFocusItem.
        /// </summary>
        private string _lastForScroll;
    }
}
