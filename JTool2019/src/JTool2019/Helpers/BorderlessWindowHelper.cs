using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using JTool.Internal;

namespace JTool.Helpers
{
    /// <summary>
    /// Turns any elements of a borderless window into its title bar, its buttons and its resize borders.
    /// </summary>
    public class BorderlessWindowHelper
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_SIZE = 0xF000;

        // The resize parts are the WMSZ_* sides that SC_SIZE takes.
        private enum Part
        {
            /// <summary>
            /// Values 1 to 8 must stay in WMSZ order, as SC_SIZE plus the value picks the side.
            /// </summary>
            LeftBorder = 1,
            RightBorder,
            TopBorder,
            TopLeftCorner,
            TopRightCorner,
            BottomBorder,
            BottomLeftCorner,
            BottomRightCorner,
            Title,
            Minimize,
            Maximize,
            Close
        }

        /// <summary>
        /// Title and the buttons have no entry and keep their own cursor.
        /// </summary>
        private static readonly Dictionary<Part, Cursor> CURSORS = new Dictionary<Part, Cursor>
        {
            { Part.LeftBorder, Cursors.SizeWE },
            { Part.RightBorder, Cursors.SizeWE },
            { Part.TopBorder, Cursors.SizeNS },
            { Part.BottomBorder, Cursors.SizeNS },
            { Part.TopLeftCorner, Cursors.SizeNWSE },
            { Part.BottomRightCorner, Cursors.SizeNWSE },
            { Part.TopRightCorner, Cursors.SizeNESW },
            { Part.BottomLeftCorner, Cursors.SizeNESW },
        };

        private readonly Window _window;
        private readonly Dictionary<Part, FrameworkElement> _parts = new Dictionary<Part, FrameworkElement>();

        public BorderlessWindowHelper(Window window)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
        }

        /// <summary>
        /// Set-only; each element should serve one part, since a press finds its part by element.
        /// </summary>
        public FrameworkElement Title { set => Set(Part.Title, value); }
        public FrameworkElement Minimize { set => Set(Part.Minimize, value); }
        public FrameworkElement Maximize { set => Set(Part.Maximize, value); }
        public FrameworkElement Close { set => Set(Part.Close, value); }
        public FrameworkElement TopBorder { set => Set(Part.TopBorder, value); }
        public FrameworkElement BottomBorder { set => Set(Part.BottomBorder, value); }
        public FrameworkElement LeftBorder { set => Set(Part.LeftBorder, value); }
        public FrameworkElement RightBorder { set => Set(Part.RightBorder, value); }
        public FrameworkElement TopLeftCorner { set => Set(Part.TopLeftCorner, value); }
        public FrameworkElement BottomLeftCorner { set => Set(Part.BottomLeftCorner, value); }
        public FrameworkElement TopRightCorner { set => Set(Part.TopRightCorner, value); }
        public FrameworkElement BottomRightCorner { set => Set(Part.BottomRightCorner, value); }

        private void Set(Part part, FrameworkElement element)
        {
            _parts[part] = element;
            // The preview event lets the part act before child controls handle the press.
            element.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)Part_MouseLeftButtonDown);
            if (CURSORS.TryGetValue(part, out var cursor)) element.Cursor = cursor;
        }

        private void Part_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First match wins, so an element set for two parts acts as the first one found.
            var part = _parts.First(p => p.Value == sender).Key;
            // Marking the press handled keeps it from reaching the element and its children.
            e.Handled = true;

            switch (part)
            {
                case Part.Title:
                    // DragMove needs the left button down, which holds inside this handler.
                    if (e.ClickCount == 2) ToggleMaximize();
                    else _window.DragMove();
                    break;
                case Part.Minimize:
                    _window.WindowState = WindowState.Minimized;
                    break;
                case Part.Maximize:
                    ToggleMaximize();
                    break;
                case Part.Close:
                    _window.Close();
                    break;
                default:
                    // Example: BottomRightCorner is 8, so 0xF008 starts the system resize from
                    // that corner.
                    SafeNativeMethods.SendMessage(new WindowInteropHelper(_window).Handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)part), IntPtr.Zero);
                    break;
            }
        }

        private void ToggleMaximize()
        {
            _window.WindowState = _window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
