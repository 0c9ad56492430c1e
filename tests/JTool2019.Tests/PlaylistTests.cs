/*
 * Round-trips a three-entry playlist through every formatter, and checks overwrite protection,
 * Swap bounds and that AutoFormatter can export only after it has imported. Each test instance
 * gets its own temporary directory, created at construction and deleted recursively when xUnit
 * disposes it after the test.
 */
using System;
using System.IO;
using JTool.Media.Playlists;
using JTool.Media.Playlists.Formatters;
using Xunit;

namespace JTool2019.Tests
{
    public class PlaylistTests : IDisposable
    {
        /// <summary>
        /// The entries hold spaces, a bare ampersand, a literal "&amp;amp;" and a URL with a query
        /// string, so any escaping that a format does not undo exactly shows up in the comparison
        /// after loading.
        /// </summary>
        private static readonly string[] PATHS =
        {
            @"C:\Music\first song.mp3",
            @"D:\Rock & Roll\Tom &amp; Jerry.wav",
            "http://localhost/stream/third.mid?id=3"
        };

        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        public static TheoryData<IFormatter> Formatters => new TheoryData<IFormatter>
        {
            new AsxFormatter(), new ExtendedM3UFormatter(), new MpcplFormatter(), new PlsFormatter(),
            new WplFormatter(), new XspfFormatter(), new GeneralPlaylistFormatter()
        };

        [Theory]
        [MemberData(nameof(Formatters))]
        public void SavedPlaylistLoadsBackInAnyFormat(IFormatter formatter)
        {
            // The name has no extension and Load gets no formatter, so the round trip passes only
            // if Load recognises each format by itself.
            var file = Path.Combine(_dir, "list");

            Assert.True(Playlist.Save(file, new Playlist(PATHS), formatter));

            Assert.Equal(PATHS, Playlist.Load(file).ToArray());
        }

        [Fact]
        public void SaveDoesNotOverwriteUnlessAsked()
        {
            var file = Path.Combine(_dir, "list.pls");
            File.WriteAllText(file, "old");

            // Without the overwrite flag an existing file is left as it was ("old") and Save
            // returns false; passing true lets it replace the file.
            Assert.False(Playlist.Save(file, new Playlist(PATHS), new PlsFormatter()));
            Assert.Equal("old", File.ReadAllText(file));
            Assert.True(Playlist.Save(file, new Playlist(PATHS), new PlsFormatter(), true));
        }

        [Fact]
        public void SwapOutsideTheListFails()
        {
            var list = new Playlist(PATHS);

            // Index 3 is one past the end and -1 is below the start; both return false instead of
            // throwing, while swapping 0 and 2 reverses the three entries.
            Assert.False(list.Swap(0, PATHS.Length));
            Assert.False(list.Swap(-1, 1));
            Assert.True(list.Swap(0, 2));
            Assert.Equal(new[] { PATHS[2], PATHS[1], PATHS[0] }, list.ToArray());
        }

        [Fact]
        public void AutoFormatterExportsOnlyAfterImport()
        {
            var file = Path.Combine(_dir, "list.wpl");
            var auto = new AutoFormatter();

            // Before any import there is no format to export in, so Export throws; after importing
            // a WPL file, FormatName reports the detected format.
            Assert.Throws<InvalidOperationException>(() => auto.Export(file, PATHS));

            new WplFormatter().Export(file, PATHS);
            auto.Import(file);
            Assert.Equal("Windows Media Player Playlist", auto.FormatName);
        }
    }
}
