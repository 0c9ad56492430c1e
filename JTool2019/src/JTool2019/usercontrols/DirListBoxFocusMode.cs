namespace System.Windows.Controls
{
    /// <summary>
    /// DirListBox 路径改变后焦点目录项的跳转方式。
    /// </summary>
    public enum DirListBoxFocusMode
    {
        SelectCurrentDir,
        /// <summary>
        /// Selects the previous folder when it is listed under the new one.
        /// </summary>
        SelectLastDir,
        ScrollToLastDir
    }
}
