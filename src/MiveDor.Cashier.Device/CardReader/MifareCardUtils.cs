/*
 * Turns MWRF32 reader calls into card operations that all share the handle from Init. Card finds a
 * card and gives its serial. ReadBlock reads one 16-byte block and DES-decrypts it with BlockKey,
 * and EncryptOneBlock encrypts data the same way for writing. Exit releases the handle.
 */
using System;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Device.CardReader
{
    /// <summary>
    /// Mifare卡操作(MWRF32读卡器)：寻卡、读写块、蜂鸣，卡号块以DES加密存放
    /// </summary>
    public static class MifareCardUtils
    {
        /// <summary>
        /// The MWRF32 calls report 0 for success, so IsSuccess and IsFailed compare against it.
        /// </summary>
        private const short Success = 0;

        /// <summary>
        /// 块的字节数
        /// </summary>
        private const int BlockSize = 16;

        /// <summary>
        /// 卡号块的DES密钥
        /// </summary>
        private static readonly byte[] BlockKey = Encoding.ASCII.GetBytes("MVDCARD1");

        /// <summary>
        /// 初始化读卡器
        /// </summary>
        /// <returns>设备句柄，大于0为成功</returns>
        public static int Init(int port, int baud)
        {
            return Mwrf32.rf_init((short)port, baud);
        }

        public static void Exit(int handle)
        {
            Mwrf32.rf_exit(handle);
        }

        public static bool IsSuccess(short result)
        {
            return result == Success;
        }

        public static bool IsFailed(short result)
        {
            return result != Success;
        }

        /// <summary>
        /// 寻卡
        /// </summary>
        /// <returns>Item1是否找到卡，Item2卡序列号(十六进制)</returns>
        public static Tuple<bool, string> Card(int handle)
        {
            uint snr = 0;
            // X8 pads the serial to eight upper-case hex digits, so 0xA1B2 gives "0000A1B2".
            var result = Mwrf32.rf_card(handle, 1, ref snr);
            return Tuple.Create(IsSuccess(result), snr.ToString("X8"));
        }

        /// <summary>
        /// 读取扇区中的一块并解密为文本(扇区须已验证密码)
        /// </summary>
        /// <returns>Item1是否读取成功，Item2块内容</returns>
        public static Tuple<bool, string> ReadBlock(int handle, int sector, int block)
        {
            var data = new byte[BlockSize];
            // Each sector holds four blocks, which gives the absolute address: sector 2, block 1
            // is block 9.
            var result = Mwrf32.rf_read(handle, sector * 4 + block, data);
            if (IsFailed(result))
            {
                return Tuple.Create(false, string.Empty);
            }
            var plain = new byte[BlockSize];
            // All 16 bytes are decoded, so zero padding added by EncryptOneBlock stays in the text
            // as NUL characters.
            Mwrf32.rf_decrypt(BlockKey, data, BlockSize, plain);
            return Tuple.Create(true, Encoding.Default.GetString(plain));
        }

        /// <summary>
        /// 取数据中从startIndex开始的一块(16字节)并加密，不足部分补0
        /// </summary>
        public static byte[] EncryptOneBlock(byte[] data, int startIndex)
        {
            // Skip and Take past the end just yield fewer bytes: 20 bytes from index 16 give 4,
            // and Resize pads them with 12 zero bytes. A full block of 16 is a multiple of the
            // 8-byte DES unit.
            var plain = data.Skip(startIndex).Take(BlockSize).ToArray();
            if (plain.Length < BlockSize)
            {
                Array.Resize(ref plain, BlockSize);
            }
            var encrypted = new byte[BlockSize];
            Mwrf32.rf_encrypt(BlockKey, plain, BlockSize, encrypted);
            return encrypted;
        }

        /// <summary>
        /// 使卡进入休眠，拿开前不会再被读到
        /// </summary>
        public static void Halt(int handle)
        {
            Mwrf32.rf_halt(handle);
        }

        /// <summary>
        /// 蜂鸣
        /// </summary>
        /// <param name="handle">设备句柄</param>
        /// <param name="msec">时长(10毫秒为单位)</param>
        public static void Beep(int handle, int msec)
        {
            Mwrf32.rf_beep(handle, msec);
        }
    }
}
