/*
 * Deep-copies a UIElement by writing it to XAML text with XamlWriter and parsing that text back
 * with XamlReader, so only what XamlWriter.Save writes carries over to the new tree.
 */
using System.IO;
using System.Windows.Markup;
using System.Xml;

namespace System.Windows.Media
{
    /// <summary>
    /// System.Windows.UIElement 的擴充類別。
    /// </summary>
    public static class UIElementExtension
    {
        #region Clone

        /// <summary>
        /// 複製一個完全複本。
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static UIElement Clone(this UIElement o)
        {
            return XamlReader.Load(XmlReader.Create(new StringReader(XamlWriter.Save(o)))) as UIElement;
        }

        #endregion
    }
}
