namespace JTool.Media
{
    /// <summary>
    /// 播放器的播放状态。
    /// </summary>
    public enum PlayerState
    {
        /// <summary>
        /// NoMedia is the zero value, so a default PlayerState reads as NoMedia.
        /// </summary>
        NoMedia,
        Loading,
        Stopped,
        Playing,
        Paused,
        Error
    }
}
