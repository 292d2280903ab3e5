/*
 * Provides SM2 public-key encryption on the sm2p256v1 curve through BouncyCastle's SM2Engine. The
 * constructor parses whichever hex keys are given; Encrypt needs the public key and Decrypt the
 * private key, and each throws InvalidOperationException without it. The engine's native output is
 * C1||C2||C3: a 65-byte point, ciphertext as long as the input, and a 32-byte SM3 digest. Encrypt
 * can reorder this to C1C3C2 and strip the leading 04, and Decrypt undoes these steps in reverse
 * order so the engine always receives its native layout. Both sides must use the same mode and
 * prefix setting.
 */
using System;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;

namespace MiveDor.Cashier.Infrastructure.Security.SM
{
    /// <summary>
    /// SM2加解密，公钥为十六进制的未压缩点（可带或不带04前缀），私钥为十六进制的d
    /// </summary>
    public class SM2CryptoUtil
    {
        /// <summary>
        /// 密文排列方式
        /// </summary>
        public enum Mode
        {
            C1C2C3,
            C1C3C2
        }

        private static readonly X9ECParameters _x9 = GMNamedCurves.GetByName("sm2p256v1");
        private static readonly ECDomainParameters _domain = new ECDomainParameters(_x9.Curve, _x9.G, _x9.N, _x9.H);

        private readonly ECPublicKeyParameters _publicKey;
        private readonly ECPrivateKeyParameters _privateKey;
        private readonly Mode _mode;
        private readonly bool _withoutPrefix;

        /// <param name="publicKeyHex">公钥，加密时必填</param>
        /// <param name="privateKeyHex">私钥，解密时必填</param>
        /// <param name="mode">密文排列方式</param>
        /// <param name="withoutPrefix">密文是否去掉C1的04前缀</param>
        public SM2CryptoUtil(string publicKeyHex, string privateKeyHex, Mode mode, bool withoutPrefix)
        {
            _mode = mode;
            _withoutPrefix = withoutPrefix;
            if (!string.IsNullOrEmpty(publicKeyHex))
            {
                // 128 hex characters are a bare 64-byte X||Y, so the 04 uncompressed-point marker
                // is prepended. A 130-character key that already carries the marker passes through
                // unchanged.
                if (publicKeyHex.Length == 128)
                {
                    publicKeyHex = "04" + publicKeyHex;
                }
                _publicKey = new ECPublicKeyParameters(_x9.Curve.DecodePoint(Hex.Decode(publicKeyHex)), _domain);
            }
            if (!string.IsNullOrEmpty(privateKeyHex))
            {
                // The private key is parsed as a base-16 integer, so leading zeros in the hex do
                // not affect the value.
                _privateKey = new ECPrivateKeyParameters(new BigInteger(privateKeyHex, 16), _domain);
            }
        }

        /// <summary>
        /// C1（带04前缀的点）长度
        /// </summary>
        private const int C1Length = 65;

        /// <summary>
        /// C3（SM3摘要）长度
        /// </summary>
        private const int C3Length = 32;

        /// <summary>
        /// 公钥加密
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            if (_publicKey == null)
            {
                throw new InvalidOperationException("未设置SM2公钥");
            }
            var engine = new SM2Engine();
            // A fresh SecureRandom supplies the random value for each message, so encrypting the
            // same data twice gives different bytes.
            engine.Init(true, new ParametersWithRandom(_publicKey, new SecureRandom()));
            var result = engine.ProcessBlock(data, 0, data.Length);
            if (_mode == Mode.C1C3C2)
            {
                result = Reorder(result, true);
            }
            // C1 comes first in both layouts, so the 04 removed here is its point marker; for
            // example, a 107-byte result becomes 106 bytes.
            if (_withoutPrefix && result.Length > 0 && result[0] == 0x04)
            {
                var trimmed = new byte[result.Length - 1];
                Array.Copy(result, 1, trimmed, 0, trimmed.Length);
                return trimmed;
            }
            return result;
        }

        /// <summary>
        /// 私钥解密
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            if (_privateKey == null)
            {
                throw new InvalidOperationException("未设置SM2私钥");
            }
            // The prefix is restored before Reorder runs, because Reorder's offsets assume a
            // 65-byte C1 that includes the marker.
            if (_withoutPrefix)
            {
                var prefixed = new byte[data.Length + 1];
                prefixed[0] = 0x04;
                Array.Copy(data, 0, prefixed, 1, data.Length);
                data = prefixed;
            }
            if (_mode == Mode.C1C3C2)
            {
                data = Reorder(data, false);
            }
            var engine = new SM2Engine();
            engine.Init(false, _privateKey);
            // The engine checks C3 against the decrypted data, so a wrong key, mode or prefix
            // setting fails here instead of returning meaningless bytes.
            return engine.ProcessBlock(data, 0, data.Length);
        }

        /// <summary>
        /// C1C2C3与C1C3C2互换
        /// </summary>
        private static byte[] Reorder(byte[] data, bool toC1C3C2)
        {
            // C2 is whatever remains after C1 and C3. For 10 bytes of data the input is 107 bytes,
            // so c2Length is 107-65-32 = 10. Converting to C1C3C2 moves bytes 75-106 (C3) to 65-96
            // and bytes 65-74 (C2) to 97-106.
            var c2Length = data.Length - C1Length - C3Length;
            var result = new byte[data.Length];
            Array.Copy(data, 0, result, 0, C1Length);
            if (toC1C3C2)
            {
                Array.Copy(data, C1Length + c2Length, result, C1Length, C3Length);
                Array.Copy(data, C1Length, result, C1Length + C3Length, c2Length);
            }
            else
            {
                Array.Copy(data, C1Length + C3Length, result, C1Length, c2Length);
                Array.Copy(data, C1Length, result, C1Length + c2Length, C3Length);
            }
            return result;
        }
    }
}
