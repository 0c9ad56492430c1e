/*
 * Lets the user pick a key and modifier checkboxes, registers that combination as a global hotkey
 * for this window's handle, and shows the registered hotkeys in a bound list. Add relies on the
 * handle captured in Window_Loaded. Before a hotkey leaves the list, its Pressed handler is
 * removed, then it is unregistered and disposed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using JTool.Helpers;

namespace JToolTest
{
	public partial class HotkeyTest : Window
	{
		private IntPtr _handle;
		/// <summary>
		/// A BindingList, so the bound list control updates as hotkeys are added or removed, and
		/// its indices match the display order.
		/// </summary>
		private readonly BindingList<GlobalHotkeyHelper> _hotkeys = new BindingList<GlobalHotkeyHelper>();

		public HotkeyTest() {
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// Distinct drops repeated values, because several Key names share one numeric value,
			// such as Return and Enter.
			this.key.ItemsSource = Enum.GetValues(typeof(Key)).Cast<Key>().Distinct();
			this.list.ItemsSource = this._hotkeys;
			// The handle is read here because by Loaded the window's native source has been
			// created.
			this._handle = new WindowInteropHelper(this).Handle;
		}

		private void Add_Click(object sender, RoutedEventArgs e) {
			if (key.SelectedIndex < 0) return;
			var hotkey = new GlobalHotkeyHelper(this.BuildModifier(), (Key)key.SelectedItem);
			if (!hotkey.Valid) {
				MessageBox.Show($"{hotkey} is not a valid hotkey!", "Invalid combination", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			if (!hotkey.Register(this._handle)) {
				MessageBox.Show($"Register {hotkey} has failed! This hotkey combination may already be occupied.", "Register hotkey failed", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			hotkey.Pressed += this.Hk_Pressed;
			this._hotkeys.Add(hotkey);
		}

		private void Hk_Pressed(object sender, HandledEventArgs e) {
			MessageBox.Show($"{sender} pressed!", "Hotkey", MessageBoxButton.OK, MessageBoxImage.Information);
			e.Handled = true;
		}

		private ModifierKeys BuildModifier() {
			// Checked boxes become combined flags; for example, Ctrl and Shift checked gives
			// Control | Shift, and none checked gives 0.
			return (this.alt.IsChecked == true ? ModifierKeys.Alt : 0) | (this.ctrl.IsChecked == true ? ModifierKeys.Control : 0) |
				(this.win.IsChecked == true ? ModifierKeys.Windows : 0) | (this.shift.IsChecked == true ? ModifierKeys.Shift : 0);
		}

		private void Delete_Click(object sender, RoutedEventArgs e) {
			if (list.SelectedIndex < 0) return;
			// SelectedIndex indexes _hotkeys directly, because the list is bound to that
			// collection.
			GlobalHotkeyHelper hotkey = this._hotkeys[list.SelectedIndex];
			hotkey.Pressed -= this.Hk_Pressed;
			hotkey.Unregister();
			hotkey.Dispose();
			this._hotkeys.RemoveAt(list.SelectedIndex);
		}

		private void Clear_Click(object sender, RoutedEventArgs e) {
			foreach (GlobalHotkeyHelper hotkey in this._hotkeys) {
				hotkey.Pressed -= this.Hk_Pressed;
				hotkey.Unregister();
				hotkey.Dispose();
			}
			// Clearing happens after the loop, since removing items while enumerating a collection
			// throws.
			this._hotkeys.Clear();
		}
	}
}
