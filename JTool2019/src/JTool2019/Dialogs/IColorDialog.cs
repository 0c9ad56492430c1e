using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// A dialog which lets the user pick a color.
    /// </summary>
    public interface IColorDialog
    {
        /// <summary>
        /// Gets or sets the selected color.
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// Opens the dialog and returns whether the user confirmed the color.
        /// </summary>
        bool? ShowDialog();
    }
}
