/*
 * Declares the user32 entry points for finding monitors, reading the cursor position, registering
 * global hot keys and sending window messages. It also defines structs laid out to match the
 * native RECT, POINT and MONITORINFO records these calls exchange.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace JTool.Internal
{
    internal struct Win32Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect ToWpfRect()
        {
            return new Rect(Left, Top, Right - Left, Bottom - Top);
        }
    }

    internal struct Win32Point
    {
        public int X;
        public int Y;

        /// <summary>
        /// The casts truncate toward zero, e.g. 10.7 becomes 10 and -0.5 becomes 0.
        /// </summary>
        public Win32Point(Point p)
        {
            X = (int)p.X;
            Y = (int)p.Y;
        }
    }

    internal struct MonitorInfo
    {
        /// <summary>
        /// Callers must set this to the struct's marshalled size before calling GetMonitorInfo, as
        /// ScreenHelper does.
        /// </summary>
        public int Size;
        public Win32Rect Bound;
        public Win32Rect WorkArea;
        public uint Flags;
    }

    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Returning true continues the enumeration and returning false stops it early.
        /// </summary>
        internal delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdc, ref Win32Rect rect, int data);

        [DllImport("user32.dll")]
        internal static extern IntPtr MonitorFromPoint(Win32Point pt, DefaultScreen flags);

        [DllImport("user32.dll")]
        internal static extern IntPtr MonitorFromWindow(IntPtr hwnd, DefaultScreen flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetCursorPos(out Win32Point point);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr clip, MonitorEnumProc callback, int data);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo info);

        /// <summary>
        /// SetLastError lets callers read the failure reason through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool RegisterHotKey(IntPtr hwnd, int id, uint modifiers, uint key);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool UnregisterHotKey(IntPtr hwnd, int id);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
