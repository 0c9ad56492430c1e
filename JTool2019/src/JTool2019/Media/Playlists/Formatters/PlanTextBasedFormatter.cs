/*
 * Shared logic for line-based playlists. Subclasses supply the header, footer and comment prefix.
 * Export writes the header, one path per line, then the footer. Import reads back the non-blank
 * lines minus those markers.
 */
using System.Collections.Generic;
using System.IO;

namespace JTool.Media.Playlists.Formatters
{
    public abstract class PlanTextBasedFormatter : IFormatter
    {
        protected abstract string Header { get; }

        protected abstract string Footer { get; }

        protected abstract string CommentStartWith { get; }

        #region Implementation of IFormatter

        public abstract string FormatName { get; }

        public bool Export(string path, IEnumerable<string> list, bool overwrite = false)
        {
            if (File.Exists(path) && !overwrite) return false;

            using (var writer = new StreamWriter(path))
            {
                if (Header!=null && Header.Length>0 ) 
                    writer.WriteLine(Header);

                foreach (var uri in list)
                    writer.WriteLine(uri);

                if (Footer!=null && Footer.Length > 0)
                    writer.WriteLine(Footer);
            }

            return true;
        }

        public IEnumerable<string> Import(string path)
        {
            using (var reader = new StreamReader(path))
            {
                var list = new List<string>();

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine().Trim();

                    if (line.Length == 0) continue;
                    // Drops a line when it appears anywhere inside Header or Footer as a
                    // substring, e.g. "#EXTM3U" inside the extended M3U header; an empty marker
                    // contains only the empty string, and blank lines are already skipped.
                    if (Header.Contains(line)) continue;
                    if (Footer.Contains(line)) continue;
                    // An empty prefix would match every line through StartsWith, so it is treated
                    // as no comment marker.
                    if (CommentStartWith != null && CommentStartWith.Length > 0 && line.StartsWith(CommentStartWith))
                        continue;

                    list.Add(line);
                }

                return list;
            }
        }

        #endregion
    }
}
