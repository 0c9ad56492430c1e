using System.Text.RegularExpressions;

namespace System.Windows.Controls.RubyAnnotations.Converters
{
    /// <summary>
    /// Simple ruby converter.
    /// </summary>
    public class GeneralLyricConverter : IRubyConverter
    {
        private const string HTML = "<ruby><rt>$4</rt><rb>$1</rb></ruby>";
        private const string XAML = "<TextBlock TextAlignment=\"Center\"><Run Style=\"{DynamicResource RubyStyle}\">$4</Run><LineBreak/><TextBlock Margin=\"{DynamicResource RubyOffset}\">$1</TextBlock></TextBlock>";
        /// <summary>
        /// Group 1 is the base text: a run of kanji or 々, or a Latin word. Group 4 is the kana
        /// reading inside ASCII or full-width parentheses. The templates use only $1 and $4. For
        /// example, 漢字(かんじ) gives base 漢字 and reading かんじ.
        /// </summary>
        private static readonly Regex JP_REG = new Regex(@"(([^\p{IsCJKSymbolsandPunctuation}\p{IsKatakana}\p{IsHiragana}\p{IsKatakanaPhoneticExtensions}A-Za-z\s\(\)（）　]|々)+|[A-Za-z]+)(\(|（)([\p{IsKatakana}\p{IsHiragana}\p{IsKatakanaPhoneticExtensions}]+)(\)|）)", RegexOptions.Compiled);
        /// <summary>
        /// The same shape for bopomofo readings. Here group 1 excludes Latin letters.
        /// </summary>
        private static readonly Regex TW_REG = new Regex(@"(([^\p{IsCJKSymbolsandPunctuation}\p{IsBopomofo}\p{IsBopomofoExtended}\p{IsSpacingModifierLetters}A-Za-z\s\(\)（）　]+))(\(|（)([\p{IsBopomofo}\p{IsBopomofoExtended}\p{IsSpacingModifierLetters}]+)(\)|）)", RegexOptions.Compiled);

        /// <summary>
        /// Convert raw text to html which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Html which contains ruby annotations.</returns>
        public string ConvertToHtml(string text)
        {
            // The JP pass runs first. Its output has no parentheses left around replaced readings,
            // so the TW pass cannot match them again.
            return TW_REG.Replace(JP_REG.Replace(text, HTML), HTML);
        }

        /// <summary>
        /// Convert raw text to Xaml which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Xaml which contains ruby annotations.</returns>
        public string ConvertToXaml(string text)
        {
            // xml:space="preserve" keeps the spaces in the lyric when this string is parsed as
            // XAML.
            return "<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" BaselineAlignment=\"Bottom\">" +
                    TW_REG.Replace(JP_REG.Replace(text, XAML), XAML) +
                    "</Span>";
        }
    }
}
