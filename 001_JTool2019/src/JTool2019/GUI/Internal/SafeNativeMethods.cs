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
}
