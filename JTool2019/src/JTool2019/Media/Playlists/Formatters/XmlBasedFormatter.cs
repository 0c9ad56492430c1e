/*
 * Base for XML playlists. Subclasses give the header, item template and footer for export, and an
 * XPath plus optional namespace prefixes for import. Export writes text directly, so each path is
 * HTML-encoded into the item template. Import parses the file and collects the text of every
 * matched node.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// XML based format playlist formatter.
    /// </summary>
    public abstract class XmlBasedFormatter : IFormatter
    {
        protected abstract (string, string)[] ImportNameSpace { get; }

        protected abstract string ImportXPath { get; }

        protected abstract string ExportHeaderXml { get; }

        protected abstract string ExportItemXml { get; }

        protected abstract string ExportFooterXml { get; }

        #region Implementation of IFormatter

        public abstract string FormatName { get; }

        public bool Export(string path, IEnumerable<string> list, bool overwrite = false)
        {
            if (File.Exists(path) && !overwrite) return false;

            using (var writer = new StreamWriter(path))
            {
                writer.WriteLine(ExportHeaderXml);

                // The item template's {0} receives the encoded path, e.g. "a&b.mp3" becomes
                // "a&amp;b.mp3", which the XML parser turns back into "a&b.mp3" on import.
                foreach (var uri in list)
                    writer.WriteLine(ExportItemXml, WebUtility.HtmlEncode(uri));

                writer.WriteLine(ExportFooterXml);
            }

            return true;
        }

        public IEnumerable<string> Import(string path)
        {
            var results = new List<string>();
            // A null XmlResolver keeps Load from fetching external DTDs or entities referenced by
            // the file.
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(path);

            // Prefixed XPath needs these mappings because XPath has no default namespace.
            if (ImportNameSpace != null)
            {
                var ns = new XmlNamespaceManager(doc.NameTable);

                foreach (var pair in ImportNameSpace)
                    ns.AddNamespace(pair.Item1, pair.Item2);

                var nodes = doc.SelectNodes(ImportXPath, ns);

                foreach (XmlNode node in nodes)
                    results.Add(node.InnerText);
            }
            else
            {
                var nodes = doc.SelectNodes(ImportXPath);

                foreach (XmlNode node in nodes)
                    results.Add(node.InnerText);
            }

            return results;
        }

        #endregion Implementation of IFormatter
    }
}
