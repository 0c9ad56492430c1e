using System;
using System.IO;
using System.Linq;
using JTool.Media.Lyrics;
using Xunit;

namespace JTool2019.Tests
{
    public class DynamicLyricTests : IDisposable
    {
        /// <summary>
        /// Timestamps load in hundredths of a second: 00:10.00 → 1000, 00:30.500 → 3050, and length
        /// 03:20.00 → 20000. The unknown [of:x] tag must not disturb the others, and the colon
        /// inside the title stays part of it.
        /// </summary>
        private const string LRC =
            "[al:Album]\n[of:x]\n[ar:Artist]\n[ti:Title: Part 2]\n[by:Creator]\n[offset:+500]\n[length:03:20.00]\n" +
            "[00:10.00]first\n[00:20.00][00:40.00]chorus\n[00:30.500]third\n";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own directory, removed in
        /// Dispose.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private DynamicLyric Load(string text)
        {
            // A fresh name per call lets one test load several files.
            var file = Path.Combine(_dir, Guid.NewGuid() + ".lrc");
            File.WriteAllText(file, text);
            var lyric = new DynamicLyric();
            Assert.True(lyric.LoadFromLrc(file));
            return lyric;
        }

        private static DynamicLyric Timed(params int[] times)
        {
            var lyric = new DynamicLyric();
            foreach (var t in times) lyric.Add(t, "at " + t);
            return lyric;
        }

        private static string Dump(DynamicLyric lyric) => string.Join(",", lyric.Lyrics.Select(l => l.Timestamp + "=" + l.Lyric));

        [Fact]
        public void LoadsTagsAndFindsTheLyricAtATime()
        {
            var lyric = Load(LRC);

            Assert.Equal(("Album", "Artist", "Title: Part 2", "Creator"), (lyric.Album, lyric.Artist, lyric.Title, lyric.Creator));
            Assert.Equal(500, lyric.Offset);
            Assert.Equal(20000, lyric.Length);
            // The line with two stamps becomes two entries, sorted by time.
            Assert.Equal("1000=first,2000=chorus,3050=third,4000=chorus", Dump(lyric));

            Assert.Null(lyric[945]);
            Assert.Equal("first", lyric[955]);
            Assert.Equal("first", lyric[1500]);
            // TimeSpan lookups convert to the same units: 25 s is 2500.
            Assert.Equal("chorus", lyric[TimeSpan.FromSeconds(25)]);
            // A one-digit fraction is tenths, so .5 → 50.
            Assert.Equal("1050=tenths", Dump(Load("[00:10.5]tenths\n")));
        }

        [Fact]
        public void GetsLyricsByRangeAndByCount()
        {
            var lyric = Load(LRC);
            var range = new[] { "first", "chorus", "third" };

            // A range starts with the line active at its start, and the order of the bounds does
            // not matter.
            Assert.Equal(range, lyric.GetLyrics(1500, 3500));
            Assert.Equal(range, lyric.GetLyrics(3500, 1500));
            Assert.Empty(lyric.GetLyrics(100, 200));

            Assert.Equal(new[] { "chorus", "third" }, lyric.GetLyrics(2500, 2u));
            // By count, the result is the line active at the time plus the following ones, with ""
            // filling before the first line and after the last. A count of 1 is rejected.
            Assert.Equal(new[] { "", "first", "chorus" }, lyric.GetLyrics(0, 3u));
            Assert.Equal(new[] { "chorus", "" }, lyric.GetLyrics(5000, 2u));
            Assert.Throws<ArgumentOutOfRangeException>(() => lyric.GetLyrics(1500, 1u));
        }

        [Fact]
        public void AdjustTimeSolvesConflicts()
        {
            var lyric = Timed(1000, 2000, 2001);
            // Overwrite replaces the line already at the target time.
            Assert.True(lyric.AdjustTime(1000, 1000, TimeConflictSolution.Overwrite));
            Assert.Equal("2000=at 1000,2001=at 2001", Dump(lyric));

            lyric = Timed(1000, 2000);
            Assert.True(lyric.AdjustTime(1000, 1000, TimeConflictSolution.AutoAdjust));
            // AutoAdjust stops one unit short of the collision, on the side it came from.
            Assert.Equal("1999=at 1000,2000=at 2000", Dump(lyric));

            lyric = Timed(1000, 2000);
            Assert.True(lyric.AdjustTime(2000, -1000, TimeConflictSolution.AutoAdjust));
            Assert.Equal("1000=at 1000,1001=at 2000", Dump(lyric));

            lyric = Timed(1000, 2000, 2001);
            Assert.True(lyric.AdjustTime(1000, 1000, TimeConflictSolution.AdjustToLater));
            // AdjustToLater walks past every occupied time: 2000 and 2001 are taken, so the line
            // lands at 2002.
            Assert.Equal("2000=at 2000,2001=at 2001,2002=at 1000", Dump(lyric));

            // There is no line at 500, so nothing is moved.
            Assert.False(lyric.AdjustTime(500, 100));
        }

        [Fact]
        public void CalibrateTimestampMovesTheOffsetIntoTheTimes()
        {
            var lyric = Load(LRC);

            // Folds Offset into the timestamps and sets it to 0; lookups keep the same 950
            // threshold as before.
            lyric.CalibrateTimestamp();

            Assert.Equal(0, lyric.Offset);
            Assert.Equal("950=first,1950=chorus,3000=third,3950=chorus", Dump(lyric));
            Assert.Equal("first", lyric[950]);
            Assert.Null(lyric[949]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SavedLrcLoadsBackTheSame(bool compress)
        {
            var lyric = Load(LRC);
            var file = Path.Combine(_dir, "saved.lrc");

            Assert.True(lyric.SaveToLrc(file, compress));
            // Compressing merges identical lyrics into one line with several stamps.
            Assert.Equal(compress, File.ReadAllText(file).Contains("[00:20.00][00:40.00]chorus"));
            var loaded = new DynamicLyric();
            Assert.True(loaded.LoadFromLrc(file));

            Assert.Equal(Dump(lyric), Dump(loaded));
            Assert.Equal((lyric.Album, lyric.Artist, lyric.Title, lyric.Creator, lyric.Offset, lyric.Length),
                (loaded.Album, loaded.Artist, loaded.Title, loaded.Creator, loaded.Offset, loaded.Length));
            // An existing file is not overwritten.
            Assert.False(lyric.SaveToLrc(file, compress));
        }
    }
}
