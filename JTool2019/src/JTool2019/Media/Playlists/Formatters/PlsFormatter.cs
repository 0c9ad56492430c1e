using System;
using System.Collections.Generic;
using System.IO;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// museArc Playlist Formatter.
    /// </summary>
    public class PlsFormatter:IFormatter
    {
        #region Implementation of IFormatter

        /// <summary>
        /// Format name, it is the fullname of the format.
        /// </summary>
        public string FormatName => "museArc Playlist";

        /// <summary>
        /// Export the playlist to a file using this formmater.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="list"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        public bool Export(string path, IEnumerable<string> list, bool overwrite = false)
        {
            // An existing file is left untouched and false is returned unless overwrite is set.
            if (File.Exists(path) && !overwrite) return false;

            // Entries are numbered from 1 by the pre-increment, and after the loop index equals
            // the entry count. For example, three URIs give File1 to File3 and NumberOfEntries=3.
            var index = 0;

            using (var writer = new StreamWriter(path))
            {
                writer.WriteLine("[playlist]");

                foreach (var uri in list)
                    writer.WriteLine($"File{++index}={uri}");

                writer.WriteLine($"NumberOfEntries={index}\nVersion=2");
            }

            return true;
        }

        /// <summary>
        /// Import the playlist from a file using this formmater.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerable<string> Import(string path)
        {
            using (var reader = new StreamReader(path))
            {
                var list = new List<string>();

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine().Trim();
            
                    if (line.Length == 0) continue;
                    // Only lines starting with File, in any case, are taken. Header, count and
                    // version lines are skipped, and entries keep file order, not their index.
                    if (!line.StartsWith("File", StringComparison.CurrentCultureIgnoreCase)) continue;
            
                    // Splitting into at most two parts keeps any '=' that appears inside the URI
                    // itself.
                    var split = line.Split(new[] { '=' }, 2);

                    if (split.Length == 2)
                        list.Add(split[1]);
                }
            
                return list;
            }
        }

        #endregion Implementation of IFormatter
    }
}
