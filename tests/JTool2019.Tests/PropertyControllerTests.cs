/*
 * Saves a Settings object through PropertyController and reads it back, using XML and JSON
 * formatters with and without AES encryption, then checks the save and load rules. Settings
 * serialises its two properties by name through ISerializable. Each test gets its own temporary
 * directory, removed in Dispose.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using JTool.FileSystems.Formatters;
using JTool.FileSystems.PropertyControllers;
using JTool.Security;
using Xunit;

namespace JTool2019.Tests
{
    public class PropertyControllerTests : IDisposable
    {
        public class Settings : ISerializable
        {
            public string Name { get; set; }
            public int Volume { get; set; }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(nameof(Name), Name);
                info.AddValue(nameof(Volume), Volume);
            }
        }

        /// <summary>
        /// A 16-byte key is accepted by AesEncryptor here, while a 10-byte key is rejected with
        /// ArgumentException in SaveAndLoadRules.
        /// </summary>
        private static readonly byte[] KEY = new byte[16];

        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Each formatter appears once per encryption flag, giving four cases, each with a new
        /// formatter instance.
        /// </summary>
        public static TheoryData<IFormatter, bool> Options => new TheoryData<IFormatter, bool>
        {
            { new XmlFormatter(typeof(Settings)), false },
            { new XmlFormatter(typeof(Settings)), true },
            { new JsonFormatter(typeof(Settings)), false },
            { new JsonFormatter(typeof(Settings)), true },
        };

        [Theory]
        [MemberData(nameof(Options))]
        public void SavedPropertyLoadsBack(IFormatter formatter, bool encrypted)
        {
            var controller = new PropertyController<Settings>(formatter);
            var aes = encrypted ? new AesEncryptor() : null;
            // The "sub" folder does not exist yet, so SaveProperty must create missing
            // directories.
            var file = Path.Combine(_dir, "sub", "settings");

            // The name holds <, & and >, which the XML formatter must escape and restore.
            Assert.True(controller.SaveProperty(new Settings { Name = "JTool <&>", Volume = 7 }, file, false, aes, KEY));
            var loaded = controller.LoadProperty(file, aes, KEY);

            Assert.Equal(("JTool <&>", 7), (loaded.Name, loaded.Volume));
            // The saved text contains "JTool" only when unencrypted, so the encrypted file must
            // not expose the plain value.
            Assert.Equal(!encrypted, File.ReadAllText(file).Contains("JTool"));
        }

        [Fact]
        public void SaveAndLoadRules()
        {
            var controller = new PropertyController<Settings>(new JsonFormatter(typeof(Settings)));
            var file = Path.Combine(_dir, "settings.json");

            // A missing file yields null rather than an exception.
            Assert.Null(controller.LoadProperty(file));

            Assert.True(controller.SaveProperty(new Settings { Volume = 1 }, file));
            // By default an existing file is not replaced: this save returns false and the loaded
            // Volume stays 1.
            Assert.False(controller.SaveProperty(new Settings { Volume = 2 }, file));
            Assert.Equal(1, controller.LoadProperty(file).Volume);

            // A bad key length throws instead of returning false, as does a null formatter.
            Assert.Throws<ArgumentException>(() => controller.SaveProperty(new Settings(), file, true, new AesEncryptor(), new byte[10]));
            Assert.Throws<ArgumentNullException>(() => new PropertyController<Settings>(null));
        }
    }
}
