namespace JTool.Media.Lyrics
{
    /// <summary>
    /// How to solve the conflict when a lyric is moved onto a time which is already occupied.
    /// </summary>
    public enum TimeConflictSolution
    {
        /// <summary>
        /// Replace the lyric at the target time.
        /// </summary>
        Overwrite,

        /// <summary>
        /// Move toward the original time until a free time is found.
        /// </summary>
        AutoAdjust,

        /// <summary>
        /// Move later until a free time is found.
        /// </summary>
        AdjustToLater
    }
}
