/*
 * A test window for one shared DynamicLyric. It loads a lyric file, shows its lines in a view and
 * its properties in a property grid, saves, calibrates, shifts line timing, and queries lines by
 * time. After each change, the view's ItemsSource is reassigned to Lyrics so the list shows the
 * current entries. Query buttons read numbers from text boxes and report results in a label or a
 * list, with text messages for bad input.
 */
using System.Linq;
using System.Windows;
using JTool.Media.Lyrics;
using Microsoft.Win32;

namespace JToolTest
{
	public partial class LyricTest : Window
	{
		private readonly OpenFileDialog openDialog = new OpenFileDialog {
			Filter = "Lyric (*.lrc)|*.lrc|Text (*.txt)|*.txt|All Files|*.*"
		};
		private readonly SaveFileDialog saveDialog = new SaveFileDialog {
			Filter = "Lyric (*.lrc)|*.lrc|Text (*.txt)|*.txt|All Files|*.*"
		};
		private DynamicLyric _lyric = new DynamicLyric();

		public LyricTest() {
			InitializeComponent();
		}

		private void load_Click(object sender, RoutedEventArgs e) {
			// The view and grid are rebound only when a file is chosen and LoadFromLrc returns
			// true.
			if (this.openDialog.ShowDialog() == true && this._lyric.LoadFromLrc(this.openDialog.FileName)) {
				this.view.ItemsSource = this._lyric.Lyrics;
				this.propertyGrid.SelectedObject = this._lyric;
			}
		}

		private void save_Click(object sender, RoutedEventArgs e) {
			if (this.view.Items.Count == 0) return;
			if (this.saveDialog.ShowDialog() == true)
				MessageBox.Show(this._lyric.SaveToLrc(this.saveDialog.FileName, this.compress.IsChecked.Value, true) ? "Successful!" : "Failed...");
		}

		private void calibrate_Click(object sender, RoutedEventArgs e) {
			this._lyric.CalibrateTimestamp();
			this.view.ItemsSource = this._lyric.Lyrics;
			this.propertyGrid.SelectedObject = this._lyric;
		}

		private void earlier_Click(object sender, RoutedEventArgs e) {
			if (this.view.SelectedIndex < 0) return;
			// The view is bound to Lyrics, so the selected index picks the same entry here. Its
			// timestamp minus a tenth of Offset is passed with -100; for example, Timestamp 5000
			// and Offset 200 give 4980.
			this._lyric.AdjustTime(this._lyric.Lyrics.Skip(this.view.SelectedIndex).Take(1).First().Timestamp - this._lyric.Offset / 10, -100);
			this.view.ItemsSource = this._lyric.Lyrics;
		}

		private void later_Click(object sender, RoutedEventArgs e) {
			if (this.view.SelectedIndex < 0) return;
			// This is the same computation as earlier_Click, with +100 instead of -100.
			this._lyric.AdjustTime(this._lyric.Lyrics.Skip(this.view.SelectedIndex).Take(1).First().Timestamp - this._lyric.Offset / 10, 100);
			this.view.InvalidateVisual();
			this.view.ItemsSource = this._lyric.Lyrics;
		}

		private void query_Click(object sender, RoutedEventArgs e) {
			if (this.view.Items.Count == 0) return;
			if (int.TryParse(this.time.Text, out int val)) {
				// The indexer takes the parsed int time directly.
				this.result.Content = this._lyric[val];
				return;
			}
			this.result.Content = "Invalid time";
		}

		private void getRange_Click(object sender, RoutedEventArgs e) {
			if (this.view.Items.Count == 0) return;
			this.result2.Items.Clear();
			if (int.TryParse(this.time.Text, out int val)) {
				if (int.TryParse(this.end.Text, out int val2)) {
					// This overload takes an int end time. A null or empty result shows "No data".
					var result = this._lyric.GetLyrics(val, val2);
					if (result == null || result.Length == 0) {
						this.result2.Items.Add("No data");
						return;
					}
					foreach (var str in result)
						this.result2.Items.Add(str);
				} else this.result2.Items.Add("Invalid end time");
			} else this.result2.Items.Add("Invalid start time");
		}

		private void getCount_Click(object sender, RoutedEventArgs e) {
			if (this.view.Items.Count == 0) return;
			this.result2.Items.Clear();
			if (int.TryParse(this.time.Text, out int val)) {
				if (uint.TryParse(this.count.Text, out uint val2)) {
					// Here the second argument is a uint count, which selects the other GetLyrics
					// overload, so negative counts fail parsing.
					var result = this._lyric.GetLyrics(val, val2);
					if (result == null || result.Length == 0) {
						this.result2.Items.Add("No data");
						return;
					}
					foreach (var str in result)
						this.result2.Items.Add(str);
				} else this.result2.Items.Add("Invalid count");
			} else this.result2.Items.Add("Invalid start time");
		}
	}
}
