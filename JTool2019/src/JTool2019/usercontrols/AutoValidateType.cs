namespace System.Windows.Controls
{
    /// <summary>
    /// AutoValidateTextBox 所驗證的類型。
    /// </summary>
    public enum AutoValidateType
    {
        /// <summary>
        /// Each member names the type whose range the entered text must fit.
        /// </summary>
        Byte,
        Int16,
        Int32,
        Int64,
        Single,
        Double,
        Decimal,

        /// <summary>
        /// 色相，0 到 360。
        /// </summary>
        H
    }
}
