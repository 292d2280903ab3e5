/*
 * Reads and writes card numbers on a serial-port magnetic stripe reader through
 * HW300MagneticStripeCard. Connect only stores the settings, whose PortName supplies the port for
 * each read and write, and the handle argument is never used. Card numbers are converted to
 * integers and encrypted with XorEncryptor and the class key before writing. They are decrypted
 * the same way after reading.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.CardReader;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Text;

namespace MiveDor.Cashier.Service.Sys.CardReader
{
    /// <summary>
    /// 索利克_302HU磁卡设备
    /// </summary>
    public class SuoLiKe302CardAccessor : CardAccessorBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 使用该密钥对卡号进行加解密
        /// </summary>
        private const int Key = 2020920;

        /// <summary>
        /// 读卡器参数
        /// </summary>
        private CardReadItemSetting cardReadParam;

        public override void Close(int handle)
        {
        }

        public override Tuple<bool, string, int> Connect(CardReadItemSetting connectParam)
        {
            // No device call happens here; the stored settings are what ReadCardNo and WriteCardNo
            // use later.
            cardReadParam = connectParam;
            return new Tuple<bool, string, int>(true, "读卡器已初始化成功", 0);
        }

        public override Tuple<bool, string> ReadCardNo(int handle, byte[] keyA, bool halt)
        {
            // Connect must have run first; the port number is PortName after its first three
            // characters, e.g. COM3 gives 3, so a shorter name throws.
            Assert.NotNull(cardReadParam, "读卡器连接参数不能为空");
            //取串口号
            int port = cardReadParam.PortName.Substring(3).ToIntEx();
            //cCardNO 为输出参数,读出的卡 账号 ,not encrypt
            StringBuilder cCardNO = new StringBuilder(256);
            //cEncryptCardNO 为输出参数, 读出的卡 账号 ,is encrypt
            StringBuilder cEncryptCardNO = new StringBuilder(256);
            //附加数据1
            StringBuilder Data1 = new StringBuilder(256);
            int cEncryptCardLen = 0;
            int p2 = 0;
            int p4 = 0;
            //返回码
            //0 : 读磁卡成功
            //1 : 串口没法使用
            //2 : 操作超时
            //3 : 读磁卡失败
            int nRtn = HW300MagneticStripeCard.ReadCard(port, 2, 20, cCardNO, ref cEncryptCardLen, cEncryptCardNO, ref p2, Data1, ref p4);
            // On success the encrypted number is stripped of NUL padding, parsed as an integer and
            // decrypted with Key; the log line records the encrypted form, not the decrypted one.
            // Codes other than 0 to 3 fall through to a generic failure.
            if (nRtn == 0)
            {
                // cardNo是解密后的卡号
                string cardNo = XorEncryptor.decrypt(cEncryptCardNO.ToStringEx().Replace("\0", "").ToIntEx(), Key).ToStringEx();
                _logger.Info("读卡成功！卡号为[{0}]", cEncryptCardNO);
                return new Tuple<bool, string>(true, cardNo);
            }
            else if (nRtn == 1)
            {
                return new Tuple<bool, string>(false, "串口没法使用,请确认!");
            }
            else if (nRtn == 2)
            {
                return new Tuple<bool, string>(false, "操作超时,请确认!");
            }
            else if (nRtn == 3)
            {
                _logger.Info("读卡失败！卡号为[{0}]", cEncryptCardNO);
                return new Tuple<bool, string>(false, "读磁卡失败,请重新读取!");
            }
            return new Tuple<bool, string>(false, "索利克_302HU读卡器读卡失败！");
        }

        /// <summary>
        /// Unlike ReadCardNo, nothing checks that Connect ran, so missing settings end in a
        /// NullReferenceException when PortName is read; the key arguments are ignored.
        /// </summary>
        public override void WriteCardNo(int handle, string cardNo, byte[] card_key_a, byte[] card_key_b)
        {
            //取串口号
            int port = cardReadParam.PortName.Substring(3).ToIntEx();
            // The number is converted to an integer, encrypted with Key and written with its
            // encrypted length, with the other data fields passed empty.
            string encryptedCardNo = XorEncryptor.encrypt(cardNo.ToIntEx(), Key).ToStringEx();
            int nRtn = HW300MagneticStripeCard.WriteCard(port, 20, "", 0, encryptedCardNo, encryptedCardNo.Length, "", 0);
            //返回码
            //0 : 写磁卡成功
            //1 : 串口没法使用
            //2 : 操作超时
            //3 : 写磁卡失败
            if (nRtn == 1)
            {
                throw new ServiceException("串口没法使用,请确认!");
            }
            else if (nRtn == 2)
            {
                throw new ServiceException("操作超时,请确认!");
            }
            else if (nRtn != 0)
            {
                throw new ServiceException("写磁卡失败!");
            }
        }

        public override CardFillState GetCardFillState(int handle, byte[] keyA)
        {
            // A successful read with a non-empty number means Normal and an empty one Empty; a
            // failed read throws with the reader's message instead of returning Invalid.
            var result = ReadCardNo(handle, keyA, false);
            if (result.Item1)
            {
                return result.Item2.IsNotNullAndEmpty() ? CardFillState.Normal : CardFillState.Empty;
            }
            throw new ServiceException(result.Item2);
        }
    }
}
