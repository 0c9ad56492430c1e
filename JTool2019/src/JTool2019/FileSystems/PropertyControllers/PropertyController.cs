/*
 * Saves and loads one object through the formatter chosen at construction, with the bytes
 * optionally passed through an encryptor or decryptor and a caller-supplied key. Saving serializes
 * the object, encrypting it from memory when asked, and writes the file, creating its folder if
 * needed. Loading reverses those steps, so the same formatter, cipher and key must be used on both
 * sides.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using JTool.FileSystems.Formatters;
using JTool.Security;

namespace JTool.FileSystems.PropertyControllers
{
    /// <summary>
    /// 配置文件控制器。
    /// <para>创建时指定以何种格式保存，之后就只能原样读写该文件，无法更改文件数据格式。</para>
    /// </summary>
    /// <typeparam name="DataType">控制目标数据格式，类型必须是类。</typeparam>
    /// <remarks>
    /// 创建一个属性控制器(PropertyController)。
    /// </remarks>
    /// <param name="formatter">用于序列化和反序列化数据的格式化器。</param>
    /// <exception cref="ArgumentNullException">
    /// <para>formatter 参数为null。</para>
    /// </exception>
    public class PropertyController<DataType>(IFormatter formatter) : IPropertyController<DataType>
        where DataType : class, ISerializable
    {
        /// <summary>
        /// 保存着在初始化这个类时就定下的默认格式化类。
        /// </summary>
        private readonly IFormatter FORMAT = formatter ?? throw new ArgumentNullException(nameof(formatter));

        /// <summary>
        /// <para>返回该文件中存储的属性对象。如果文件不存在，返回null。</para>
        /// </summary>
        /// <param name="filename">要从哪里加载属性的文件地址。</param>
        /// <param name="decryptor">解密器，决定数据的加密方式。</param>
        /// <param name="key">指定的加密用的密钥，具体类型由加密器指定。</param>
        /// <exception cref="SerializationException">
        /// <para>反序列化失败，无法转储成DataType所对应的实例。</para>
        /// </exception>
        public DataType LoadProperty(string filename, IDecryptor decryptor = null, object key = null)
        {
            // A missing file yields null instead of an exception; File.Exists also returns false
            // for a null or empty path.
            if (!File.Exists(filename)) return null;

            using FileStream file = new(filename, FileMode.Open, FileAccess.Read, FileShare.None);

            if (decryptor is null)
            {
                // The 'as' cast turns a deserialized object of another type into null instead of
                // throwing.
                return FORMAT.Deserialize(file) as DataType;
            }
            else
            {
                // The decryptor works on whole arrays, so the file content is read into a buffer
                // sized by the file length before decrypting.
                byte[] data = new byte[file.Length];
                file.Read(data, 0, data.Length);
                data = decryptor.Decrypt(data, key);
                using MemoryStream stream = new(data);
                return FORMAT.Deserialize(stream) as DataType;
            }
        }

        /// <summary>
        /// 将数据保存为文件。
        /// </summary>
        /// <param name="data">要保存的目标数据。</param>
        /// <param name="filename">要保存到哪里的文件地址。</param>
        /// <param name="overwrite">是否允许覆盖重名文件。如果不允许，当<paramref name="filename"/>参数已存在，方法返回<c>false</c>。</param>
        /// <param name="encryptor">加密器，决定数据的加密方式。</param>
        /// <param name="key">指定的加密用的密钥，具体类型由加密器指定。</param>
        /// <exception cref="SerializationException">
        /// <para>序列化失败，应该是<paramref name="data"/>参数逻辑有问题。</para>
        /// </exception>
        public bool SaveProperty(DataType data, string filename, bool overwrite = false, IEncryptor encryptor = null, object key = null)
        {
            // With overwrite false, an existing file is left untouched and the call reports false.
            if (!overwrite && File.Exists(filename)) return false;

            // For a bare file name GetDirectoryName gives an empty string, so no folder is created
            // and the file is written to the current directory.
            var dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            using FileStream file = new(filename, FileMode.Create, FileAccess.Write, FileShare.None);

            // FileMode.Create has already truncated any existing file, so an exception from the
            // formatter or the encryptor leaves that file empty or only partly written.
            if (encryptor == null)
            {
                FORMAT.Serialize(file, data);
            }
            else
            {
                using MemoryStream stream = new();
                // Serializing into memory first gives the encryptor the complete byte array;
                // ToArray returns only the bytes that were written.
                FORMAT.Serialize(stream, data);
                var d = encryptor.Encrypt(stream.ToArray(), key);
                file.Write(d, 0, d.Length);
            }
            return true;
        }
    }
}
