/*
 * Converts a System.Drawing color to a WPF Media color by copying all four 8-bit channels, alpha
 * included.
 */
namespace System.Drawing
{
    public static class ColorExtension
    {
        public static System.Windows.Media.Color ToWpfColor(this Color c)
        {
            return new System.Windows.Media.Color { A = c.A, R = c.R, G = c.G, B = c.B };
        }
    }
}
