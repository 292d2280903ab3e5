/*
 * Encrypts and decrypts strings with DES through .NET's DESCryptoServiceProvider. DESEncrypt turns
 * UTF-8 text into Base64 ciphertext, and DESDecrypt reverses that with the same key and IV. Both
 * build the provider from the UTF-8 bytes of key and iv, write the data through a CryptoStream
 * into a MemoryStream, and keep no state between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Security
{
    /// <summary>
    /// DES双向加密 - dotnet framework可用
    /// 解密会抛异常
    /// </summary>
    public class DesOperation
    {
        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="encryptedValue">需要解密的字符串</param>
        /// <param name="key">解密密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>解密后的字符串</returns>
        public static string DESDecrypt(string encryptedValue, string key, string iv)
        {
            // DES needs an 8-byte key and an 8-byte IV, so key and iv must each encode to exactly
            // 8 UTF-8 bytes, such as 8 ASCII characters; any other length makes the property
            // setter throw CryptographicException.
            using (var desCryptoServiceProvider = new DESCryptoServiceProvider
            {
                Key = Encoding.UTF8.GetBytes(key),
                IV = Encoding.UTF8.GetBytes(iv)
            })
            {
                using (var cryptoTransform = desCryptoServiceProvider.CreateDecryptor())
                {
                    // Input that isn't valid Base64 throws FormatException here, before any
                    // decryption runs.
                    var inputByteArray = Convert.FromBase64String(encryptedValue);
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                            // FlushFinalBlock processes the last block and strips the padding.
                            // With a wrong key or IV, or damaged ciphertext, the padding check
                            // usually fails here with CryptographicException.
                            cryptoStream.FlushFinalBlock();
                        }

                        // Disposing the CryptoStream above also closes memoryStream, but
                        // MemoryStream.ToArray still returns its bytes after the stream is closed.
                        return Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="originalValue">需要加密的字符串</param>
        /// <param name="key">加密密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>加密后的字符串</returns>
        public static string DESEncrypt(string originalValue, string key, string iv)
        {
            using (var desCryptoServiceProvider = new DESCryptoServiceProvider
            {
                Key = Encoding.UTF8.GetBytes(key),
                IV = Encoding.UTF8.GetBytes(iv)
            })
            {
                using (var cryptoTransform = desCryptoServiceProvider.CreateEncryptor())
                {
                    var inputByteArray = Encoding.UTF8.GetBytes(originalValue);
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                            // Padding (PKCS7 by default) rounds the ciphertext up to the next
                            // multiple of 8 bytes. A 5-byte input gives 8 bytes (12 Base64
                            // characters), an 8-byte input gives 16, and an empty string still
                            // gives 8.
                            cryptoStream.FlushFinalBlock();
                        }

                        return Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
        }
    }
}
