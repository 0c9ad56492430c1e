/*
 * Deep-copies a shape by writing it to a XAML string and reading it back, so the result is a new
 * object holding whatever XamlWriter serializes; a result that is not a Shape gives null.
 */
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Xml;

namespace System.Windows.Shapes
{
    public static class ShapeExtension
    {
        public static Shape Clone(this Shape o)
        {
            string xaml = XamlWriter.Save(o);
            StringReader sr = new StringReader(xaml);
            XmlReader stream = XmlReader.Create(sr);
            return XamlReader.Load(stream) as Shape;
        }
    }
}
