namespace JTool.Security
{
    /// <summary>
    /// 解密器，决定数据的解密方式。
    /// </summary>
    public interface IDecryptor
    {
        /// <summary>
        /// 使用指定的密钥解密数据。
        /// </summary>
        /// <param name="data">要解密的数据。</param>
        /// <param name="key">解密用的密钥，具体类型由解密器指定。</param>
        byte[] Decrypt(byte[] data, object key);
    }
}
