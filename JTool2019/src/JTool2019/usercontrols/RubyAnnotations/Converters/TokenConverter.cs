using System;
using System.Text.RegularExpressions;

namespace System.Windows.Controls.RubyAnnotations.Converters
{
    /// <summary>
    /// A simple convert uses tags to identify rt and rb text.
    /// </summary>
    public class TokenConverter : IRubyConverter
    {
        private readonly Regex REGEX;

        /// <summary>
        /// 'TEXT' start token.
        /// </summary>
        public string TextStartToken
        {
            get;
            private set;
        }

        /// <summary>
        /// 'TEXT' end token.
        /// </summary>
        public string TextEndToken
        {
            get;
            private set;
        }

        /// <summary>
        /// 'RUBY' start token.
        /// </summary>
        public string RubyStartToken
        {
            get;
            private set;
        }

        /// <summary>
        /// 'RUBY' end token.
        /// </summary>
        public string RubyEndToken
        {
            get;
            private set;
        }


        /// <summary>
        /// Is text end token shared with ruby end token.
        /// </summary>
        public bool IsSharingEndToken
        {
            get;
            private set;
        }

        /// <summary>
        /// Initial convert with 'TEXT' and 'RUBY' tokens.
        /// </summary>
        /// <param name="textStart">'TEXT' start token.</param>
        /// <param name="textEnd">'TEXT' end token, 'null' or 'empty' with RubyEndToken.</param>
        /// <param name="rubyStart">'RUBY' start token.</param>
        /// <param name="rubyEnd">'RUBY' end token, 'null' or 'empty' with RubyEndToken.</param>
        public TokenConverter(string textStart, string textEnd, string rubyStart, string rubyEnd)
        {
            TextStartToken = textStart;
            TextEndToken = textEnd;
            RubyStartToken = rubyStart;
            RubyEndToken = rubyEnd;

            // An empty text end token, or one equal to the ruby end token, means both share
            // RubyEndToken.
            if (string.IsNullOrEmpty(TextEndToken) || TextEndToken == RubyEndToken)
            {
                IsSharingEndToken = true;
                TextEndToken = RubyEndToken;
            }

            if (IsSharingEndToken)
            {
                // Matches textStart base rubyStart ruby rubyEnd, e.g. with "[", "(" and ")":
                // "[ab(xy)" -> base "ab", ruby "xy". The lazy groups need at least one character
                // and stop at the first following token. Regex.Escape throws on a null token.
                REGEX = new Regex($"{Regex.Escape(TextStartToken)}(.+?){Regex.Escape(RubyStartToken)}(.+?){Regex.Escape(RubyEndToken)}", RegexOptions.Compiled);
            }
            else
            {
                // Here the ruby end token must be followed directly by the text end token.
                REGEX = new Regex($"{Regex.Escape(TextStartToken)}(.+?){Regex.Escape(RubyStartToken)}(.+?){Regex.Escape(RubyEndToken)}{Regex.Escape(TextEndToken)}", RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// Convert raw text to html which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Html which contains ruby annotations.</returns>
        public string ConvertToHtml(string text)
        {
            // Group 2 (ruby) goes into rt before group 1 (base) in rb. Unmatched text is copied
            // unchanged.
            return REGEX.Replace(text, "<ruby><rt>$2</rt><rb>$1</rb></ruby>");
        }

        /// <summary>
        /// Convert raw text to Xaml which contains ruby annotations.
        /// </summary>
        /// <param name="text">Raw text.</param>
        /// <returns>Xaml which contains ruby annotations.</returns>
        public string ConvertToXaml(string text)
        {
            // Wrapping everything in one Span with the presentation namespace lets the result load
            // as XAML. RubyStyle and RubyOffset must resolve wherever it is loaded.
            return "<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" BaselineAlignment=\"Bottom\">" +
                   REGEX.Replace(text, "<TextBlock TextAlignment=\"Center\"><Run Style=\"{DynamicResource RubyStyle}\">$2</Run><LineBreak/><TextBlock Margin=\"{DynamicResource RubyOffset}\">$1</TextBlock></TextBlock>") +
                   "</Span>";
        }
    }
}
