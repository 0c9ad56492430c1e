using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;
using JTool.Internal;

namespace JTool.Helpers
{
    /// <summary>
    /// A hotkey which works in the whole system, registered on a window.
    /// </summary>
    public class GlobalHotkeyHelper : IDisposable
    {
        private const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// A shared counter gives each instance its own id, starting at 1.
        /// </summary>
        private static int _lastId;

        private readonly int _id = Interlocked.Increment(ref _lastId);
        private HwndSource _source;

        /// <summary>
        /// Occurs when the hotkey is pressed.
        /// </summary>
        public event EventHandler<HandledEventArgs> Pressed;

        public ModifierKeys Modifiers { get; }

        public Key Key { get; }

        /// <summary>
        /// Whether the combination can be a hotkey: it needs a key which is not a modifier key.
        /// </summary>
        public bool Valid => Key != Key.None && !IsModifierKey(Key) && KeyInterop.VirtualKeyFromKey(Key) != 0;

        public GlobalHotkeyHelper(ModifierKeys modifiers, Key key)
        {
            Modifiers = modifiers;
            Key = key;
        }

        /// <summary>
        /// Register the hotkey on a window, returns whether the system accepted it.
        /// </summary>
        public bool Register(IntPtr windowHandle)
        {
            // A second Register before Unregister returns false.
            if (!Valid || _source != null) return false;

            // Only a window of this process has an HwndSource, and the hook needs one to get
            // WM_HOTKEY.
            var source = HwndSource.FromHwnd(windowHandle);
            // WPF ModifierKeys Alt 1, Control 2, Shift 4 and Windows 8 match the Win32 MOD_ flags,
            // so the cast passes them through.
            if (source == null || !SafeNativeMethods.RegisterHotKey(windowHandle, _id, (uint)Modifiers, (uint)KeyInterop.VirtualKeyFromKey(Key)))
                return false;

            // The hook is added only after the system accepts the hotkey, so a failure leaves
            // nothing to undo.
            _source = source;
            _source.AddHook(WndProc);
            return true;
        }

        public void Unregister()
        {
            if (_source == null) return;

            _source.RemoveHook(WndProc);
            // The hook goes first; the result of UnregisterHotKey is not checked.
            SafeNativeMethods.UnregisterHotKey(_source.Handle, _id);
            _source = null;
        }

        public void Dispose() => Unregister();

        public override string ToString()
        {
            // Example: Control and Shift with K gives "Control + Shift + K".
            return Modifiers == ModifierKeys.None ? Key.ToString() : $"{Modifiers.ToString().Replace(", ", " + ")} + {Key}";
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // wParam carries the hotkey id, so several instances can share one window.
            if (msg == WM_HOTKEY && wParam.ToInt32() == _id)
            {
                var e = new HandledEventArgs();
                Pressed?.Invoke(this, e);
                handled = e.Handled;
            }
            return IntPtr.Zero;
        }

        private static bool IsModifierKey(Key key)
        {
            switch (key)
            {
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LWin:
                case Key.RWin:
                case Key.System:
                    return true;
                default:
                    return false;
            }
        }
    }
}
