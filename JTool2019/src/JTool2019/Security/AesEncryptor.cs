/*
 * Encrypts and decrypts whole byte arrays with AES through one shared provider whose IV is fixed;
 * the key is passed as a byte array on each call. Each call locks the provider, sets the key,
 * creates a transform and runs it over all the data in one step, so concurrent calls cannot mix
 * keys.
 */
using System;
using System.Security.Cryptography;

namespace JTool.Security
{
    public class AesEncryptor : IEncryptor, IDecryptor
    {
        private static readonly AesCryptoServiceProvider AES = new()
        {
            IV = new byte[] { 75, 26, 189, 169, 226, 202, 147, 17, 75, 26, 189, 169, 226, 202, 147, 17 }
        };

        public byte[] Decrypt(byte[] data, object key)
        {
            // AES加密不支持同时调用多次，否则加密无效
            lock (AES)
            {
                AES.Key = CheckKey(key);
                using var dec = AES.CreateDecryptor();
                // With the provider's default CBC mode and PKCS7 padding, Encrypt pads its output
                // to a multiple of 16 bytes, and Decrypt expects input of that form.
                return dec.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Encrypt(byte[] data, object key)
        {
            // AES加密不支持同时调用多次，否则加密无效
            lock (AES)
            {
                AES.Key = CheckKey(key);
                using var enc = AES.CreateEncryptor();
                return enc.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public IDecryptor GetDecryptor() => this;

        public IEncryptor GetEncryptor() => this;

        private byte[] CheckKey(object key)
        {
            if (key is byte[] bytes)
            {
                // 16, 24 or 32 bytes select AES-128, AES-192 or AES-256. Any other length, and any
                // key that is not a byte array, throws ArgumentException.
                if (bytes.Length != 16 && bytes.Length != 24 && bytes.Length != 32)
                    throw new ArgumentException("AES key length must be 16, 24 or 32.", nameof(key));
                return bytes;
            }
            throw new ArgumentException("AES key should be byte array, and length must be 16, 24 or 32.", nameof(key));
        }
    }
}
