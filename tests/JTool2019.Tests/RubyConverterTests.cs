/*
 * Checks that ruby converters emit a reading in <rt> before its base text in <rb>, for the Aozora
 * Bunko style and a custom TokenConverter.
 */
using System.Windows.Controls;
using System.Windows.Controls.RubyAnnotations.Converters;
using Xunit;

namespace JTool2019.Tests
{
    public class RubyConverterTests
    {
        [Fact]
        public void TokensAreMatchedAsPlainText()
        {
            Assert.Equal("<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>です",
                RubyConverters.AozoraBunkoStyleConverter.ConvertToHtml("｜漢字《かんじ》です"));
            // '|', '(' and ')' are regex metacharacters, so this passes only if tokens are matched
            // literally.
            Assert.Equal("<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>です",
                new TokenConverter("|", "", "(", ")").ConvertToHtml("|漢字(かんじ)です"));
        }
    }
}
