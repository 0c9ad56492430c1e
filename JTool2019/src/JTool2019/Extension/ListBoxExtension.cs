/*
 * Finds the ListBox item under a point. It hit-tests the point, walks up from the hit visual to
 * its ListBoxItem, and asks the control's ItemContainerGenerator for that container's index. A
 * result of -1 means no item was found.
 */
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// System.Windows.Controls.ListBox 的擴充類別。
    /// </summary>
    public static class ListBoxExtension
    {
        /// <summary>
        /// Offset for the optional second hit test, 5 units below the first point.
        /// </summary>
        private static readonly Vector Y_OFFSET = new Vector(0d, 5d);

        #region 獲得指向項目的索引

        /// <summary>
        ///  獲得指向項目的索引。
        /// </summary>
        /// <param name="control">若值為 null 或結構中沒有 Point 類型，會無法取得索引。</param>
        /// <param name="p"></param>
        /// <param name="retry">使用偏移偏數值再次尋找。</param>
        /// <returns></returns>
        public static int GetItemIndexFromPosition(this ListBox control, Point p, bool retry = false)
        {
            var index = control.GetItemIndexFromVisualHit(VisualTreeHelper.HitTest(control, p));

            // A miss on the first test is retried once, 5 units lower, only when retry is true.
            if (index == -1 & retry)
            {
                index = control.GetItemIndexFromVisualHit(VisualTreeHelper.HitTest(control, p + Y_OFFSET));
            }

            return index;
        }

        /// <summary>
        /// 獲得指向項目的索引。
        /// </summary>
        /// <param name="control">若值為 null、結構中沒有 ListBox類型或沒有 Item 時，會無法取得索引。</param>
        /// <param name="hit"></param>
        /// <returns></returns>
        public static int GetItemIndexFromVisualHit(this ListBox control, HitTestResult hit)
        {
            // HitTest yields null when nothing is hit, and the null-conditional keeps that case at
            // -1.
            var dep = hit?.VisualHit;
            if (dep != null)
            {
                var item = DependencyObjectExtension.FindAncestor<ListBoxItem>(dep);
                if (item != null)
                {
                    // IndexFromContainer returns -1 when the found ListBoxItem is not a container
                    // generated by this control.
                    return control.ItemContainerGenerator.IndexFromContainer(item);
                }
            }

            return -1;
        }

        #endregion
    }
}
