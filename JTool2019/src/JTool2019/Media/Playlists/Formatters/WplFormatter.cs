namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Windows Media Player Playlist Formatter.
    /// </summary>
    public class WplFormatter : XmlBasedFormatter
    {
        protected override (string, string)[] ImportNameSpace => null;

        #region Overrides of XmlBasedFormatter

        public override string FormatName => "Windows Media Player Playlist";

        protected override string ImportXPath => "/smil/body/seq/media/@src";

        /// <summary>
        /// The "&lt;?wpl" processing instruction makes exported files match AutoFormatter's
        /// "&lt;?WPL" check.
        /// </summary>
        protected override string ExportHeaderXml => "<?wpl version=\"1.0\"?>\n<smil>\n\t<head />\n\t<body>\n\t\t<seq>";

        protected override string ExportItemXml => "\t\t\t<media src=\"{0}\" />";

        protected override string ExportFooterXml => "\t\t</seq>\n\t</body>\n</smil>";

        #endregion Overrides of XmlBasedFormatter
    }
}
