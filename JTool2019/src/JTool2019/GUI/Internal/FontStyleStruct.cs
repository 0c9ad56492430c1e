/*
 * Bundles a font family name with its WPF style, weight and stretch as one value that only the
 * constructor sets.
 */
using System.Windows;

namespace JTool.Internal
{
    internal struct FontStyleStruct
    {
        internal string Name { get; private set; }
        internal FontStyle FontStyle { get; private set; }
        internal FontWeight Weight { get; private set; }
        internal FontStretch Stretch { get; private set; }

        internal FontStyleStruct(string n, FontStyle f, FontWeight w, FontStretch s)
        {
            Name = n;
            FontStyle = f;
            Weight = w;
            Stretch = s;
        }
    }
}
