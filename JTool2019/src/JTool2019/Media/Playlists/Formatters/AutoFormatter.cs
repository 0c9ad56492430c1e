/*
 * Picks a concrete playlist formatter by reading the first non-empty line of a file, then forwards
 * import and export to it. Import stores the chosen formatter in a field and export reuses it.
 * Import must therefore run before Export on the same instance, and the exported file takes the
 * format of the last imported one. FormatName is null until then.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Playlist Formatter which can load playlist from any formats
    /// and can exprot the playlist to the original format.
    /// </summary>
    public class AutoFormatter:IFormatter
    {
        /// <summary>
        /// Set by Import; null until the first format detection.
        /// </summary>
        private IFormatter _formatter;

        public string FormatName => _formatter?.FormatName;

        public virtual IEnumerable<string> Import(string path)
        {
            if (path == null || path.Length <= 0)
                throw new ArgumentNullException(nameof(path));
            
            if (!File.Exists(path)) 
                throw new IOException(path + " not exist.");

            _formatter = DetermineFormatter(path);
            return _formatter.Import(path);
        }

        public virtual bool Export(string path, IEnumerable<string> list, bool overwrite = false)
        {
            if (path == null || path.Length <= 0)
                throw new ArgumentNullException(nameof(path));

            if (list == null)
                throw new ArgumentNullException(nameof(list));

            if (_formatter == null)
                throw new InvalidOperationException("For AutoFormatter, you must call Load method before you can call Save method.");

            return _formatter.Export(path, list, overwrite);
        }

        protected virtual IFormatter DetermineFormatter(string path)
        {
            using (var reader = new StreamReader(path))
            {
                string line;

                // Only skips lines of length zero; a line of only spaces stops the loop, and after
                // trimming below it falls through to the general formatter.
                do
                {
                    line = reader.ReadLine();
                } while (line != null && line.Length <= 0 && !reader.EndOfStream);

                line = line?.Trim() ?? string.Empty;

                if (line.Length < 5)
                    return new GeneralPlaylistFormatter();

                // Compares the first five characters case-insensitively, e.g. "#EXTM3U" gives
                // "#EXTM" and the extended M3U formatter, and "<?xml version=..." gives XSPF.
                switch (line.Substring(0, 5).ToUpper())
                {
                    case "<ASX ":
                        return new AsxFormatter();

                    case "#EXTM":
                        return new ExtendedM3UFormatter();

                    case "MPCPL":
                        return new MpcplFormatter();

                    case "[PLAY":
                        return new PlsFormatter();

                    case "<?WPL":
                        return new WplFormatter();

                    case "<?XML":
                        return new XspfFormatter();

                    default:
                        return new GeneralPlaylistFormatter();
                }
            }
        }
    }
}
