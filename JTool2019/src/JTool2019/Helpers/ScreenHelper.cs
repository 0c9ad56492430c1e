/*
 * Lists connected monitors and finds the monitor under a point, a window or the cursor, returning
 * its area in device-independent units. A lookup asks user32 for a pixel rectangle, and
 * MeasureScreenBound converts it by briefly showing and maximizing a transparent window on that
 * monitor and reading where WPF puts it. Results are cached per pixel rectangle for the life of
 * the process, so only the first lookup of a monitor opens a window. That first call must run on a
 * thread that can create WPF windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace JTool.Helpers
{
    public static class ScreenHelper
    {
        public struct Screen
        {
            public Rect Bounds;
            public Rect WorkArea;

            public override string ToString()
            {
                return $"Bounds = {Bounds}, WorkArea = {WorkArea}";
            }
        }

        /// <summary>
        /// Enumerates the monitors again on every read.
        /// </summary>
        public static int Count
        {
            get
            {
                return GetScreenCount();
            }
        }
        /// <summary>
        /// Returns a new list on every read, holding raw pixel rectangles that MeasureScreenBound
        /// has not converted.
        /// </summary>
        public static List<Screen> Screens
        {
            get
            {
                return GetScreens();
            }
        }

        /// <summary>
        /// Numbers follow the order EnumDisplayMonitors reports and count only monitors whose info
        /// could be read. Numbers out of range give null.
        /// </summary>
        public static Rect? GetScreen(int number)
        {
            if (number < 0)
                return null;

            var screens = GetScreens();

            if (number >= screens.Count)
                return null;

            return MeasureScreenBound(screens[number].Bounds);
        }
        /// <summary>
        /// With nearest false, a point on no monitor yields a zero handle and therefore null. With
        /// nearest true, the closest monitor is used.
        /// </summary>
        public static Rect? GetScreen(Point point, Boolean nearest = false)
        {
            var handle = Internal.SafeNativeMethods.MonitorFromPoint(new Internal.Win32Point(point), nearest ?
                Internal.DefaultScreen.Nearest :
                Internal.DefaultScreen.Null);

            if (handle == IntPtr.Zero)
                return null;

            return MeasureScreenBound(handle);
        }
        public static Rect? GetScreen(Window window, Boolean nearest = false)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            var hwnd = new WindowInteropHelper(window).Handle;

            // A window that has not been shown yet has no handle, so the result is null.
            if (hwnd == IntPtr.Zero)
                return null;

            var handle = Internal.SafeNativeMethods.MonitorFromWindow(hwnd, nearest ?
                Internal.DefaultScreen.Nearest :
                Internal.DefaultScreen.Null);

            if (handle == IntPtr.Zero)
                return null;

            return MeasureScreenBound(handle);
        }

        public static Rect? GetScreenByCursor(Boolean nearest = false)
        {
            if (!Internal.SafeNativeMethods.GetCursorPos(out Internal.Win32Point cur))
                return null;

            var handle = Internal.SafeNativeMethods.MonitorFromPoint(cur, nearest ? 
                Internal.DefaultScreen.Nearest : 
                Internal.DefaultScreen.Null);

            if (handle == IntPtr.Zero)
                return null;

            return MeasureScreenBound(handle);
        }

        private static Int32 GetScreenCount()
        {
            var count = 0;

            Internal.SafeNativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdc, ref Internal.Win32Rect prect, Int32 d) =>
            {
                // The pre-increment makes the result always true, so every monitor is counted.
                return ++count > 0;
            }, 0);

            return count;
        }
        private static List<Screen> GetScreens()
        {
            var screens = new List<Screen>();

            Internal.SafeNativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdc, ref Internal.Win32Rect prect, Int32 d) =>
            {
                // GetMonitorInfo needs Size set to the struct's marshalled size. Monitors whose
                // info can't be read are skipped, so this list can be shorter than Count.
                var info = new Internal.MonitorInfo { Size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Internal.MonitorInfo)) };

                if (Internal.SafeNativeMethods.GetMonitorInfo(hMonitor, ref info))
                {
                    screens.Add(new Screen
                    {
                        Bounds = info.Bound.ToWpfRect(),
                        WorkArea = info.WorkArea.ToWpfRect()
                    });
                }

                return true;
            }, 0);

            return screens;
        }

        private static Dictionary<Rect, Rect> CACHE = new Dictionary<Rect, Rect>();
        private static Rect? MeasureScreenBound(IntPtr screen)
        {
            if (screen == IntPtr.Zero)
                return null;

            var info = new Internal.MonitorInfo { Size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Internal.MonitorInfo)) };

            if (!Internal.SafeNativeMethods.GetMonitorInfo(screen, ref info))
                return null;

            // Passes the full monitor rectangle, not the work area.
            return MeasureScreenBound(info.Bound.ToWpfRect());
        }
        /// <summary>
        /// Example at a DPI scale of 1.5: a monitor at pixels (1920, 0, 1920, 1080) places the
        /// probe window at Left 1920 and Top 360, the monitor's centre in device-independent units.
        /// After maximizing, a screen origin of (1920, 0) pixels divided by the device scale gives
        /// (1280, 0). The window's actual width and height are already in device-independent units.
        /// </summary>
        private static Rect MeasureScreenBound(Rect r)
        {
            if (CACHE.TryGetValue(r, out var ret))
            {
                return ret;
            }

            // r is in pixels, a window's Left and Top are in device-independent units.
            var dpi = VisualTreeHelper.GetDpi(new DrawingVisual());
            var dummy = new Window
            {
                Left = (r.Left + (r.Width / 2)) / dpi.DpiScaleX,
                Top = (r.Top + (r.Height / 2)) / dpi.DpiScaleY,
                Background = new SolidColorBrush(Colors.Transparent),
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.Manual,
                WindowStyle = WindowStyle.None
            };

            // Init window handle.
            dummy.Show();
            // Maximizing moves and sizes the window to fill the monitor it sits on, which is why
            // it was first placed at that monitor's centre.
            dummy.WindowState = WindowState.Maximized;

            // Falls back to a 1:1 scale when the window has no composition target.
            var xdpi_dec = 1.0;
            var ydpi_dec = 1.0;
            var source = PresentationSource.FromVisual(dummy);

            if (source?.CompositionTarget != null)
            {
                xdpi_dec = source.CompositionTarget.TransformToDevice.M11;
                ydpi_dec = source.CompositionTarget.TransformToDevice.M22;
            }

            var loc = dummy.PointToScreen(new Point());
            var workarea = new Rect(loc.X / xdpi_dec, loc.Y / ydpi_dec, dummy.ActualWidth, dummy.ActualHeight);

            dummy.Close();

            // Stored under the pixel rectangle, so later calls for the same monitor return without
            // opening a window.
            CACHE.Add(r, workarea);

            return workarea;
        }
    }
}
