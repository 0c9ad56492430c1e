namespace System.Windows.Controls
{
    /// <summary>
    /// Converts raw text to text which contains ruby annotations.
    /// </summary>
    public interface IRubyConverter
    {
        /// <summary>
        /// Convert raw text to html which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Html which contains ruby annotations.</returns>
        string ConvertToHtml(string text);

        /// <summary>
        /// Convert raw text to Xaml which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Xaml which contains ruby annotations.</returns>
        string ConvertToXaml(string text);
    }
}
