/*
 * Bare one-path-per-line playlist: no header or footer is written, and the empty comment prefix
 * turns off comment skipping, so every non-blank trimmed line is imported.
 */
namespace JTool.Media.Playlists.Formatters
{
    /// <summary>
    /// General Playlist Formatter.
    /// </summary>
    public class GeneralPlaylistFormatter : PlanTextBasedFormatter
    {
        protected override string Header => string.Empty;

        protected override string Footer => string.Empty;

        protected override string CommentStartWith => string.Empty;

        #region Overrides of PlanTextBasedFormatter

        public override string FormatName => "General Playlist";

        #endregion Overrides of PlanTextBasedFormatter
    }
}
