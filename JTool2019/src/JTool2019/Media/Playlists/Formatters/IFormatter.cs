using System.Collections.Generic;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Playlist formatter, which imports a playlist from a file and exports a playlist to a file.
    /// </summary>
    public interface IFormatter
    {
        /// <summary>
        /// Format name, it is the fullname of the format.
        /// </summary>
        string FormatName { get; }

        /// <summary>
        /// Import the playlist from a file using this formatter.
        /// </summary>
        IEnumerable<string> Import(string path);

        /// <summary>
        /// Export the playlist to a file using this formatter.
        /// </summary>
        bool Export(string path, IEnumerable<string> list, bool overwrite = false);
    }
}
