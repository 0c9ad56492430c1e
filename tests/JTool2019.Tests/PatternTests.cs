/*
 * Checks the wildcard Pattern type: a match must cover the whole name, case is ignored by default,
 * characters such as +, (, [ and $ match only themselves, and empty text falls back to "*". One
 * instance is reused after changing Text or CaseSensitive, so each setter must take effect on the
 * next Match.
 */
using JTool.Texts;
using Xunit;

namespace JTool2019.Tests
{
    public class PatternTests
    {
        [Fact]
        public void WildcardsMatchWholeNames()
        {
            var pattern = new Pattern("*.mp3");

            Assert.True(pattern.Match("song.mp3"));
            Assert.True(pattern.Match("SONG.MP3"));
            Assert.False(pattern.Match("song.mp3.txt"));
            Assert.False(pattern.Match("songxmp3"));

            pattern.Text = "a?c";
            Assert.True(pattern.Match("abc"));
            Assert.False(pattern.Match("abbc"));

            // The second argument is a start offset: from 3 the rest is "abc", which fits "a?c",
            // while from 2 the rest " abc" has one character too many.
            Assert.True(pattern.Match("01 abc", 3));
            Assert.False(pattern.Match("01 abc", 2));
        }

        [Fact]
        public void CaseSensitivityCanBeTurnedOn()
        {
            var pattern = new Pattern("*.mp3") { CaseSensitive = true };

            Assert.False(pattern.Match("SONG.MP3"));

            pattern.CaseSensitive = false;
            Assert.True(pattern.Match("SONG.MP3"));
        }

        [Fact]
        public void ReservedCharactersAreLiteral()
        {
            var pattern = new Pattern("a+b(1)[2]$.txt");

            Assert.True(pattern.Match("a+b(1)[2]$.txt"));
            Assert.False(pattern.Match("aab(1)[2]$.txt"));
            // Dropping the parentheses and turning '.' into 'x' must fail, so '.' is not an
            // any-character wildcard.
            Assert.False(pattern.Match("a+b1[2]$xtxt"));
        }

        [Fact]
        public void EmptyTextFallsBackToEverything()
        {
            var pattern = new Pattern("*.mp3") { Text = "" };

            Assert.Equal("*", pattern.Text);
            Assert.True(pattern.Match("any name.wav"));
            Assert.True(new Pattern("").Match("any name.wav"));
        }
    }
}
