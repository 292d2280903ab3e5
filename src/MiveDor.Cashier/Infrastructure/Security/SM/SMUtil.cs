/*
 * Wraps BouncyCastle for the SM algorithms: SM2 public-key encryption, SM3withSM2 signing, and SM4
 * symmetric encryption and decryption. Signing works on the sm2p256v1 domain held in static
 * fields; BouncyCastle returns a DER sequence of r and s, which is then flattened into a fixed
 * 64-byte r followed by s. The public SM4 methods all end in one private routine that builds the
 * cipher from the given mode and padding, taking key and IV as UTF-8 text. Inputs are checked with
 * Assert before any cryptographic work.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Infrastructure.Security.SM
{
  /// <summary>
  /// 国密工具类
  /// </summary>
  public class SMUtil
  {
    private static readonly X9ECParameters _x9ECParameters = GMNamedCurves.GetByName("sm2p256v1");

    /// <summary>
    /// Built once from the named curve, so private keys parsed from hex in Sm3WithSm2Signature
    /// carry the same curve, generator, order and cofactor.
    /// </summary>
    private static readonly ECDomainParameters _ecDomainParameters = new ECDomainParameters(_x9ECParameters.Curve,
      _x9ECParameters.G, _x9ECParameters.N, _x9ECParameters.H, _x9ECParameters.GetSeed());

    /// <summary>
    /// Byte length of each of r and s in the plain signature format, since the 256-bit curve order
    /// fits in 32 bytes.
    /// </summary>
    private const int _rsLength = 32;

    #region SM2

    public static byte[] Sm2Encrypt(byte[] dataBytes, string publicKey)
    {
      Assert.NotNullAndEmpty(dataBytes, "待加密数据不能为空");
      Assert.NotNullAndEmpty(publicKey, "公钥不能为空");

      // Only the public key is passed, with no private key, and the ciphertext is laid out as
      // C1C2C3.
      var sm2CryptoUtil = new SM2CryptoUtil(publicKey, null, SM2CryptoUtil.Mode.C1C2C3, false);
      return sm2CryptoUtil.Encrypt(dataBytes);
    }

    public static string Sm2EncryptHex(string data, string publicKey)
    {
      var sm2DataBytes = Sm2Encrypt(Encoding.UTF8.GetBytes(data), publicKey);
      return sm2DataBytes.ToHexString(true);
    }

    /// <summary>
    /// SM3WithSM2签名
    /// </summary>
    /// <param name="msg">原始数据</param>
    /// <param name="userId">用户信息</param>
    /// <param name="privateKey">私钥</param>
    /// <returns>签名数据(R和S拼接而成的64字节数组)</returns>
    public byte[] SignSm3WithSm2(byte[] msg, byte[] userId, AsymmetricKeyParameter privateKey)
    {
      // Produces the DER signature first and then converts it, so the result is always 64 bytes: r
      // in bytes 0 to 31 and s in bytes 32 to 63.
      return RsAsn1ToPlainByteArray(SignSm3WithSm2Asn1Rs(msg, userId, privateKey));
    }

    public byte[] SignSm3WithSm2Asn1Rs(byte[] msg, byte[] userId, AsymmetricKeyParameter privateKey)
    {
      var signer = SignerUtilities.GetSigner("SM3withSM2");
      // ParametersWithID attaches the user ID, which SM3withSM2 mixes into the digest; a verifier
      // must use the same ID or verification fails.
      signer.Init(true, new ParametersWithID(privateKey, userId));
      signer.BlockUpdate(msg, 0, msg.Length);
      return signer.GenerateSignature();
    }

    public string Sm3WithSm2Signature(string privateKeyStr, string data)
    {
      var msg = Encoding.UTF8.GetBytes(data);
      // Fixed signer ID; any verifier has to use these same bytes.
      var withIdBytes = Encoding.UTF8.GetBytes("1234567812345678");
      // Sign value 1 reads the decoded hex as an unsigned magnitude, so a key whose first byte is
      // 0x80 or more is not taken as negative.
      var privateKey = new ECPrivateKeyParameters(new BigInteger(1, Hex.Decode(privateKeyStr)), _ecDomainParameters);

      var sign = SignSm3WithSm2(msg, withIdBytes, privateKey);
      // Hex of the 64-byte signature, giving 128 characters.
      return Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(sign);
    }
    
    private static byte[] BigIntToFixexLengthBytes(BigInteger rOrS)
    {
      // for sm2p256v1, n is 00fffffffeffffffffffffffffffffffff7203df6b21c6052b53bbf40939d54123,
      // r and s are the result of mod n, so they should be less than n and have length<=32
      var rs = rOrS.ToByteArray();
      if (rs.Length == _rsLength)
      {
        return rs;
      }

      // Example: a 32-byte value starting 0xC3 serializes as 33 bytes starting 00; dropping that
      // byte restores 32.
      if (rs.Length == 33 && rs[0] == 0)
      {
        return Arrays.CopyOfRange(rs, 1, 33);
      }

      // Example: a value whose top byte is zero serializes to 31 bytes and is copied to offset 1
      // of a zeroed 32-byte array, keeping it right-aligned.
      if (rs.Length < _rsLength)
      {
        var result = new byte[_rsLength];
        Arrays.Fill(result, 0);
        Buffer.BlockCopy(rs, 0, result, _rsLength - rs.Length, rs.Length);
        return result;
      }

      // Reached for more than 33 bytes, or for 33 bytes with a nonzero first byte.
      throw new ArgumentException("err rs: " + Hex.ToHexString(rs));
    }

    // 将BouncyCastle生成的asn1格式签名转换成R+S拼接的固定长度格式
    public static byte[] RsAsn1ToPlainByteArray(byte[] rsDer)
    {
      // Expects a DER SEQUENCE whose first two elements are the INTEGERs r and s.
      var seq = Asn1Sequence.GetInstance(rsDer);
      var r = BigIntToFixexLengthBytes(DerInteger.GetInstance(seq[0]).Value);
      var s = BigIntToFixexLengthBytes(DerInteger.GetInstance(seq[1]).Value);
      var result = new byte[_rsLength * 2];
      // Both parts are exactly 32 bytes after normalization, so s starts at offset 32.
      Buffer.BlockCopy(r, 0, result, 0, r.Length);
      Buffer.BlockCopy(s, 0, result, _rsLength, s.Length);
      return result;
    }

    private static byte[] Rays(byte[] sigBytes)
    {
      var rMost0 = (sigBytes[0] & 0x80) != 0;
      var sMost0 = (sigBytes[20] & 0x80) != 0;
      var bw = new MemoryStream();
      using (var bf = new BinaryWriter(bw))
      {
        bf.Write((byte) 0x30);
        var sum = 44 + (rMost0 ? 0x01 : 0x00) + (sMost0 ? 0x01 : 0x00);
        bf.Write((byte) sum);

        bf.Write((byte) 0x02);
        bf.Write((byte) (rMost0 ? 21 : 20));
        if (rMost0)
        {
          bf.Write((byte) 0x00);
        }

        for (var i = 0; i < 20; i++)
        {
          bf.Write(sigBytes[i]);
        }

        bf.Write((byte) 0x02);
        bf.Write((byte) (sMost0 ? 21 : 20));
        if (sMost0)
        {
          bf.Write((byte) 0x00);
        }

        for (var i = 20; i < 40; i++)
        {
          bf.Write(sigBytes[i]);
        }
      }

      return bw.ToArray();
    }

    #endregion

    #region SM4

    /// <summary>
    /// 生成秘钥
    /// </summary>
    public static string GenerateSm4Key()
    {
      // 生成128位的秘钥，Key为16字节长度的字符串
      return RandomUtil.GetAlphaNumber(16);
    }

    /// <summary>
    /// 密钥对加密数据
    /// </summary>
    /// <param name="dataBytes">要加密的数据</param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <param name="groupMode">模式</param>
    /// <param name="paddingMode">填充模式</param>
    /// <returns>加密结果</returns>
    public static byte[] Sm4Encrypt(byte[] dataBytes, string key, string iv, CipherMode groupMode,
      PaddingMode paddingMode)
    {
      // Encryption and decryption share Sm4Execute; only the direction flag differs.
      return Sm4Execute(true, dataBytes, key, iv, groupMode, paddingMode);
    }


    private static byte[] Sm4Execute(bool forEncryption, byte[] dataBytes, string key, string iv, CipherMode groupMode,
      PaddingMode paddingMode)
    {
      Assert.NotNullAndEmpty(dataBytes, "明文数据不能为空");
      Assert.NotNullAndEmpty(key, "密钥不能为空");
      Assert.NotNullAndEmpty(iv, "初始向量不能为空");

      // Key and IV are the raw UTF-8 bytes of the strings, so SM4's 16-byte key and block size
      // call for 16 ASCII characters each, as GenerateSm4Key returns.
      var keyBytes = Encoding.UTF8.GetBytes(key);
      var ivBytes = Encoding.UTF8.GetBytes(iv);
      var keyParameter = new ParametersWithIV(ParameterUtilities.CreateKeyParameter("SM4", keyBytes), ivBytes);
      // The enum names are formatted into the algorithm name, e.g. CipherMode.CBC and
      // PaddingMode.PKCS7 give "SM4/CBC/PKCS7".
      var cipher = CipherUtilities.GetCipher(string.Format("SM4/{0}/{1}", groupMode, paddingMode));
      cipher.Init(forEncryption, keyParameter);

      // DoFinal processes the whole input in one call, adding padding on encryption and removing
      // it on decryption.
      return cipher.DoFinal(dataBytes);
    }

    /// <summary>
    /// 密钥对加密数据
    /// </summary>
    /// <param name="data">要加密的数据</param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <param name="groupMode">模式</param>
    /// <param name="paddingMode">填充模式</param>
    /// <returns>加密结果</returns>
    public static byte[] Sm4Encrypt(string data, string key, string iv, CipherMode groupMode, PaddingMode paddingMode)
    {
      Assert.NotNullAndEmpty(data, "待加密的数据不能为空");
      // Same UTF-8 conversion as in Sm4EncryptBase64, which follows this path and then
      // Base64-encodes the result.
      var dataBytes = Encoding.UTF8.GetBytes(data);
      return Sm4Encrypt(dataBytes, key, iv, groupMode, paddingMode);
    }

    public static string Sm4EncryptBase64(string data, string key, string iv, CipherMode groupMode,
      PaddingMode paddingMode)
    {
      Assert.NotNullAndEmpty(data, "待加密的数据不能为空");

      var dataBytes = Encoding.UTF8.GetBytes(data);
      var encryptedBytes = Sm4Encrypt(dataBytes, key, iv, groupMode, paddingMode);
      return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// 密钥对解密数据（BouncyCastle）
    /// </summary>
    /// <param name="base64Data">加密数据</param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <param name="groupMode">模式</param>
    /// <param name="paddingMode">填充模式</param>
    /// <returns>解密结果</returns>
    public static string Sm4DescryptBase64(string base64Data, string key, string iv, CipherMode groupMode,
      PaddingMode paddingMode)
    {
      Assert.NotNullAndEmpty(base64Data, "待解密的数据不能为空");

      // Input is Base64 ciphertext; a malformed string throws FormatException here, before any
      // decryption.
      var decryptedBytes = Convert.FromBase64String(base64Data);
      var resultBytes = Sm4Execute(false, decryptedBytes, key, iv, groupMode, paddingMode);
      // Decrypted bytes are read as UTF-8, matching the encoding used by the encrypt methods.
      return Encoding.UTF8.GetString(resultBytes);
    }
    #endregion
    
  }
}
