namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// XML Shareable Playlist Format Playlist Formatter.
    /// </summary>
    public class XspfFormatter : XmlBasedFormatter
    {
        /// <summary>
        /// Maps prefix "x" to the XSPF namespace so the import XPath can match elements that the
        /// default xmlns places in that namespace.
        /// </summary>
        protected override (string, string)[] ImportNameSpace =>
            new[]
            {
                ("x", "http://xspf.org/ns/0/")
            };

        #region Overrides of XmlBasedFormatter

        public override string FormatName => "XML Shareable Playlist Format";

        protected override string ImportXPath => @"/x:playlist/x:trackList/x:track/x:location";

        protected override string ExportHeaderXml => "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<playlist version=\"1\" xmlns=\"http://xspf.org/ns/0/\">\n\t<trackList>";

        protected override string ExportItemXml => "\t\t<track>\n\t\t\t<location>{0}</location>\n\t\t</track>";

        protected override string ExportFooterXml => "\t</trackList>\n</playlist>";

        #endregion Overrides of XmlBasedFormatter
    }
}
