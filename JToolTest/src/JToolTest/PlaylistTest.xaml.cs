/*
 * Edits a JTool Playlist shown in a list view: entries are added, inserted, removed and moved, and
 * whole lists are loaded from or saved to files. The view's ItemsSource is the _list field, so
 * each edit ends with Items.Refresh to re-read it, and a successful load rebinds the view to the
 * loaded Playlist. Saving picks a formatter from the chosen file's extension.
 */
using JTool.Media.Playlists;
using JTool.Media.Playlists.Formatters;
using Microsoft.Win32;
using System.IO;
using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// PlaylistTest.xaml 的交互逻辑
    /// </summary>
    public partial class PlaylistTest : Window
    {
        /// <summary>
        /// Both dialogs share this filter; the load dialog puts an Auto entry that matches any file
        /// in front of it.
        /// </summary>
        const string EXT = "ASX|*.asx|M3U|*.m3u;*.m3u8|MPC|*.mpcpl|PLS|*.pls|WPL|*.wpl|XSPF|*.xspf";
        Playlist _list = new Playlist();

        public PlaylistTest()
        {
            InitializeComponent();
            list.ItemsSource = _list;
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            var open = new OpenFileDialog { Filter = "Auto|*|" + EXT };
            if (open.ShowDialog(this).Value)
            {
                Playlist loaded = null;
                // Any exception from Load is swallowed, and the failure shows up only as the null
                // result.
                try { loaded = Playlist.Load(open.FileName); } catch { }
                status.Text = "Load " + (loaded is null ? "failed" : "success");
                // On failure, the current list is kept and rebound, so the view stays unchanged.
                list.ItemsSource = _list = loaded ?? _list;
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var save = new SaveFileDialog { Filter = EXT, OverwritePrompt = true };
            if (save.ShowDialog(this).Value)
            {
                status.Text = "Save " + (Playlist.Save(save.FileName, _list, Ext2Fmt(save.FileName), true) ? "successful" : "failed");
            }
        }

        /// <summary>
        /// Matching ignores case through ToUpper, so "mix.m3u8" gives ".M3U8" and the extended M3U
        /// formatter. Any other extension, or none at all, falls back to GeneralPlaylistFormatter.
        /// </summary>
        private IFormatter Ext2Fmt(string filename) => Path.GetExtension(filename).ToUpper() switch
        {
            ".ASX" => new AsxFormatter(),
            ".M3U" or ".M3U8" => new ExtendedM3UFormatter(),
            ".MPCPL" => new MpcplFormatter(),
            ".PLS" => new PlsFormatter(),
            ".WPL" => new WplFormatter(),
            ".XSPF" => new XspfFormatter(),
            _ => new GeneralPlaylistFormatter(),
        };

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            if (input.Text.Length > 0)
            {
                _list.Add(input.Text);
                input.Clear();
                list.Items.Refresh();
            }
        }

        private void Insert_Click(object sender, RoutedEventArgs e)
        {
            if (input.Text.Length > 0 && list.SelectedIndex >= 0)
            {
                _list.Insert(list.SelectedIndex, input.Text);
                input.Clear();
                list.Items.Refresh();
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedIndex >= 0)
            {
                _list.RemoveAt(list.SelectedIndex);
                list.Items.Refresh();
            }
        }

        private void Up_Click(object sender, RoutedEventArgs e)
        {
            int i = list.SelectedIndex;
            // The check i > 0 rules out both the first entry and having no selection (-1). The
            // selection then follows the moved entry.
            if (i > 0)
            {
                _list.Swap(i, i - 1);
                list.SelectedIndex = i - 1;
                list.Items.Refresh();
            }
        }

        private void Down_Click(object sender, RoutedEventArgs e)
        {
            int i = list.SelectedIndex;
            // This rules out having no selection and the last entry; with 3 entries, only indexes
            // 0 and 1 can move down.
            if (i >= 0 && i < _list.Count - 1)
            {
                _list.Swap(i, i + 1);
                list.SelectedIndex = i + 1;
                list.Items.Refresh();
            }
        }
    }
}
