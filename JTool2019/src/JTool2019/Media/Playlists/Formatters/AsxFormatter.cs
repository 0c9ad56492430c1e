namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Advanced Stream Redirector Formatter.
    /// </summary>
    public class AsxFormatter : XmlBasedFormatter
    {
        /// <summary>
        /// Null selects the base class's namespace-free XPath query.
        /// </summary>
        protected override (string, string)[] ImportNameSpace => null;

        #region Overrides of XmlBasedFormatter

        public override string FormatName => "Advanced Stream Redirector";

        protected override string ImportXPath => "/asx/entry/ref/@href";

        protected override string ExportHeaderXml => "<asx version=\"3.0\">";

        protected override string ExportItemXml => "\t<entry>\n\t\t<ref href=\"{0}\" />\n\t</entry>";

        protected override string ExportFooterXml => "</asx>";

        #endregion Overrides of XmlBasedFormatter
    }
}
