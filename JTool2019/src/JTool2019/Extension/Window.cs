/*
 * Window helpers for z-order, position, size and activation. BringToTopmost toggles Topmost off
 * and on to raise the window above others, then sets the final Topmost from keep or restores the
 * earlier value. ShowAndFocus uses it after showing and un-minimizing, and MoveTo calls
 * ShowAndFocus when asked to focus.
 */
namespace System.Windows
{
    public static class WindowExtension
    {
        public static void BringToTopmost(this Window w, bool? keep = null)
        {
            var v = w.Topmost;

            // Setting false and then true makes the raise take effect even when Topmost was
            // already true.
            w.Topmost = false;
            w.Topmost = true;

            // A null keep restores the earlier value, true leaves the window topmost, and false
            // clears it.
            if (keep != null)
            {
                if (!keep.Value) w.Topmost = false;
            }
            else w.Topmost = v;
        }

        public static void MoveTo(this Window w, double x, double y, bool focus = false)
        {
            w.Top = y;
            w.Left = x;

            if (focus) ShowAndFocus(w);
        }
        public static void ResizeTo(this Window w, double width, double height, bool focus = false)
        {
            w.Height = height;
            w.Width = width;

            // Unlike MoveTo, this only calls Focus, so a hidden window is not shown.
            if (focus) w.Focus();
        }
        public static void ShowAndFocus(this Window w)
        {
            w.Show();
            // Restoring a minimized window makes the raise and focus visible.
            if (w.WindowState == WindowState.Minimized)
                w.WindowState = WindowState.Normal;
            w.BringToTopmost();
            w.Focus();
        }
    }
}
