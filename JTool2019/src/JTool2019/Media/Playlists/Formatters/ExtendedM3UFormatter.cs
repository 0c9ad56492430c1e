/*
 * Plain-text playlist with an #EXTM3U and #EXTENC header on export; on import every line starting
 * with "#" is skipped, so only paths remain.
 */
namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// Extended MP3 URL Playlist Formatter.
    /// </summary>
    public class ExtendedM3UFormatter : PlanTextBasedFormatter
    {
        protected override string Header => "#EXTM3U\n#EXTENC:UTF-8";

        protected override string Footer => string.Empty;

        protected override string CommentStartWith => "#";

        #region Overrides of PlanTextBasedFormatter

        public override string FormatName => "Extended MP3 URL";

        #endregion
    }
}
