namespace System.Windows.Media
{
    /// <summary>
    /// 顏色頻道的旗標。
    /// </summary>
    [Flags]
    public enum TricolorFlag
    {
        None = 0,
        R = 1,
        G = 2,
        B = 4,
        A = 8,
        /// <summary>
        /// The combinations leave A out, even RGB.
        /// </summary>
        RG = R | G,
        RB = R | B,
        GB = G | B,
        RGB = R | G | B
    }
}
