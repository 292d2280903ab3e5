/*
 * Applies XOR with a key, and encrypt and decrypt are the same operation, e.g. 5^3 = 6 and 6^3 =
 * 5.
 */
namespace MiveDor.Cashier.Infrastructure.Security
{
    /// <summary>
    /// 整数按位异或加解密：同一个密钥异或两次还原原值
    /// </summary>
    public static class XorEncryptor
    {
        public static int encrypt(int value, int key)
        {
            return value ^ key;
        }

        public static int decrypt(int value, int key)
        {
            return value ^ key;
        }
    }
}
