/*
 * Picks a readable text brush for a background brush: white when its grayscale level is 127 or
 * lower, black otherwise; ConvertBack applies the same rule.
 */
using System.Windows.Media;

using System.Windows.Data;

namespace System.Windows.Media
{
    /// <summary>
    /// 自動文字顏色轉換器。
    /// </summary>
    [ValueConversion(typeof(SolidColorBrush), typeof(SolidColorBrush))]
    public class AutoBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture)
        {
            // All three grayscale channels are equal, so R alone gives the level; pure red (255,
            // 0, 0) grays to 75 and gets white text.
            return (value as SolidColorBrush).Color.Grayscale().R <= 127 ? Brushes.White : Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture)
        {
            return (value as SolidColorBrush).Color.Grayscale().R <= 127 ? Brushes.White : Brushes.Black;
        }
    }
}
