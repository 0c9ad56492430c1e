namespace JTool.Security
{
    /// <summary>
    /// 加密器，决定数据的加密方式。
    /// </summary>
    public interface IEncryptor
    {
        /// <summary>
        /// 使用指定的密钥加密数据。
        /// </summary>
        /// <param name="data">要加密的数据。</param>
        /// <param name="key">加密用的密钥，具体类型由加密器指定。</param>
        byte[] Encrypt(byte[] data, object key);
    }
}
