namespace System.Windows.Media
{
    /// <summary>
    /// 色彩運算時 alpha 值的計算方式。
    /// </summary>
    public enum AlphaCalculation
    {
        /// <summary>
        /// 使用來源色彩的 alpha 值。
        /// </summary>
        UseSource,

        /// <summary>
        /// 使用目標色彩的 alpha 值。
        /// </summary>
        UseTarget,

        /// <summary>
        /// 與色彩頻道一同計算。
        /// </summary>
        Calculated,

        /// <summary>
        /// 取兩個 alpha 值的平均。
        /// </summary>
        Averaged,

        /// <summary>
        /// 不透明。
        /// </summary>
        Opaqueness
    }
}
