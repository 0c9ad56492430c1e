/*
 * Turns a Color into display text for one-way bindings: the parameter "HSL", "HSV" or "HSB"
 * formats the ToHsl or ToHsv result, and anything else gives the "(A, R, G, B)" byte text.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace System.Windows.Media
{
    /// <summary>
    /// 顏色值文字轉換器。
    /// </summary>
    [ValueConversion(typeof(Color), typeof(string), ParameterType = typeof(string))]
    public class ColorValueConverter : IValueConverter
    {
        /// <summary>
        /// Alpha and the saturation and lightness or value fractions in 0..1 appear as whole
        /// percentages, and hue as whole degrees; formatting follows the current culture.
        /// </summary>
        private const string FORMAT = "{0:P0},{1:N0},{2:P0},{3:P0}";

        #region IValueConverter 成員

        public object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture)
        {
            var color = (Color)value;

            if (!(parameter is string p))
            {
                return color.ToString(null);
            }

            // The parameter is trimmed and upper-cased first, so " hsv " selects the same branch
            // as "HSV".
            switch (p.ToUpper().Trim())
            {
                case "HSL":
                    var (a1, h1, s1, l) = color.ToHsl();
                    return string.Format(FORMAT, a1, h1, s1, l);
                case "HSB":
                case "HSV":
                    var (a2, h2, s2, v) = color.ToHsv();
                    return string.Format(FORMAT, a2, h2, s2, v);
                default:
                    return color.ToString(null);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture)
        {
            // Text back to Color is not supported, so bindings using this converter must be
            // one-way.
            throw new NotSupportedException();
        }
        #endregion
    }
}
