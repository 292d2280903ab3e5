/*
 * Wraps .NET RSA for string encryption with a Base64 public key and decryption with a Base64
 * private key. Text is handled as UTF-8 and padding is PKCS#1 v1.5. Each call creates, imports and
 * disposes its own key object, so no key state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Security
{
    /// <summary>
    /// RSA加解密（PKCS#1 v1.5填充），公钥为Base64的X.509 SubjectPublicKeyInfo，私钥为Base64的PKCS#8
    /// </summary>
    public static class RsaUtil
    {
        /// <summary>
        /// 公钥加密，返回Base64
        /// </summary>
        public static string EncryptBase64(string plainText, string publicKeyBase64)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKeyBase64), out _);
                // Null plaintext is encrypted as empty input. PKCS#1 v1.5 limits the UTF-8 length
                // to the key size in bytes minus 11, e.g. 245 bytes for a 2048-bit key.
                var data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                // The padding is random, so encrypting the same text twice gives different
                // ciphertexts.
                return Convert.ToBase64String(rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1));
            }
        }

        /// <summary>
        /// 私钥解密Base64密文
        /// </summary>
        public static string DecryptByPrivateKeyBase64(string cipherBase64, string privateKeyBase64)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(privateKeyBase64), out _);
                var data = rsa.Decrypt(Convert.FromBase64String(cipherBase64), RSAEncryptionPadding.Pkcs1);
                return Encoding.UTF8.GetString(data);
            }
        }
    }
}
