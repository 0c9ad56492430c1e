using System.Runtime.Serialization;
using System.Xml.Serialization;
using JTool.Security;

namespace JTool.FileSystems.PropertyControllers
{
    /// <summary>
    /// Contract for saving and loading one DataType object per file. The encryptor or decryptor and
    /// its key are optional, and DataType must be a reference type implementing ISerializable.
    /// </summary>
    public interface IPropertyController<DataType> where DataType : class, ISerializable
    {
        /// <summary>
        /// Save property data to storage.
        /// </summary>
        /// <param name="data">Object persisted to storage.</param>
        /// <param name="filename">Backup file path or name.</param>
        /// <param name="overwrite">Return false if target file already existed when it was 'false'. (Default) Overwrite target if it was 'true'.</param>
        /// <param name="encryptor">Encrypt option.</param>
        /// <param name="key">Key of encrypt option.</param>
        /// <returns>Has the file been saved?</returns>
        bool SaveProperty(DataType data, string filename, bool overwrite = false, IEncryptor encryptor = null, object key = null);

        /// <summary>
        /// Load property data from storage.
        /// </summary>
        /// <param name="filename">Backup file path or name.</param>
        /// <param name="decryptor">Decrypt option.</param>
        /// <param name="key">Key of decrypt option.</param>
        /// <returns>Object persisted to storage. Generate a new object if the file does not exist.</returns>
        DataType LoadProperty(string filename, IDecryptor decryptor = null, object key = null);
    }
}
