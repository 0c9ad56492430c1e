/*
 * Writes values to registry keys with RegistryExtension.SetObject and reads them back with
 * GetObject, covering a string, an enum and a struct that nests another struct. Each test instance
 * creates a uniquely named key under the current user hive and deletes the whole tree in Dispose.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace JTool2019.Tests
{
    public class RegistryExtensionTests : IDisposable
    {
        /// <summary>
        /// Nested inside Window, with an enum property, so the round trip covers nested structs and
        /// enums inside structs.
        /// </summary>
        public struct Size
        {
            public int Width { get; set; }
            public DayOfWeek Day { get; set; }
        }

        public struct Window
        {
            public string Name { get; set; }
            public double Opacity { get; set; }
            public Size Size { get; set; }
        }

        private readonly string _path = @"Software\JTool2019.Tests\" + Guid.NewGuid();
        private readonly RegistryKey _key;

        public RegistryExtensionTests() => _key = Registry.CurrentUser.CreateSubKey(_path);

        public void Dispose()
        {
            // The open handle is released before its tree is deleted.
            _key.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(_path);
        }

        /// <summary>
        /// Each case uses its own subkey, named after the case, so values written by different
        /// cases never mix.
        /// </summary>
        private T RoundTrip<T>(string name, T value)
        {
            using var key = _key.CreateSubKey(name);
            Assert.True(RegistryExtension.SetObject(key, value));
            return RegistryExtension.GetObject<T>(key);
        }

        [Fact]
        public void ObjectsWrittenAreReadBack()
        {
            var window = new Window { Name = "main", Opacity = 0.5, Size = new Size { Width = 640, Day = DayOfWeek.Friday } };

            Assert.Equal("text", RoundTrip("string", "text"));
            Assert.Equal(DayOfWeek.Tuesday, RoundTrip("enum", DayOfWeek.Tuesday));
            Assert.Equal(window, RoundTrip("struct", window));
        }

        [Fact]
        public void ReadingAnotherTypeThrows()
        {
            using var key = _key.CreateSubKey("string");
            RegistryExtension.SetObject(key, "text");

            // A key holding a string cannot be read as an int or as a struct: GetObject throws
            // InvalidCastException instead of returning defaults.
            Assert.Throws<InvalidCastException>(() => RegistryExtension.GetObject<int>(key));
            Assert.Throws<InvalidCastException>(() => RegistryExtension.GetObject<Window>(key));
        }
    }
}
