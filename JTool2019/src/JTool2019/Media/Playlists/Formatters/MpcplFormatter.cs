using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Media Player Classic Playlist Formatter.
    /// </summary>
    public class MpcplFormatter : IFormatter
    {
        #region Implementation of IFormatter

        /// <summary>
        /// Format name, it is the fullname of the format.
        /// </summary>
        public string FormatName => "Media Player Classic Playlist";

        /// <summary>
        /// Export the playlist to a file using this formmater.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="list"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        public bool Export(string path, IEnumerable<string> list, bool overwrite = false)
        {
            // Returns false without touching an existing file unless overwrite is set.
            if (File.Exists(path) && !overwrite) return false;

            var index = 0;

            using (var writer = new StreamWriter(path))
            {
                // The header line whose "MPCPL" prefix AutoFormatter uses to recognise this
                // format.
                writer.WriteLine("MPCPLAYLIST");
                // C# evaluates arguments left to right, so ++index and index carry the same
                // number. For the first path this writes "1,type,0" then "1,filename,<path>".
                foreach (var uri in list)
                    writer.WriteLine("{0},type,0\n{1},filename,{2}", ++index, index, uri);
            }

            return true;
        }

        /// <summary>
        /// Import the playlist from a file using this formatter.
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
                    // Lines are trimmed, so leading or trailing spaces in a path are lost.
                    var line = reader.ReadLine().Trim();

                    if (line.Length == 0) continue;
                    // Only the filename records hold paths. The type records are ignored.
                    if (!line.Contains(",filename,")) continue;

                    // The marker guarantees at least three parts.
                    var split = line.Split(',');
                    
                    // Everything after the second comma is rejoined, so a path that contains
                    // commas survives. For example, "2,filename,a,b.mp3" gives "a,b.mp3".
                    if (split.Length == 3) 
                        list.Add(split[2]);
                    else if (split.Length > 3) 
                        list.Add(string.Join(",", split, 2, split.Length - 2));
                }

                return list;
            }
        }

        #endregion Implementation of IFormatter
    }
}
