/*
 * Drives an IC card reader through Mwrf32 and MifareCardUtils to read and write a card number and
 * to check whether a card is blank. Sector 0 holds an identity block, and sector 1 holds the card
 * number in its blocks 0 and 1. Both sectors are opened with the same key, because LoadKey loads
 * one key for every sector in UseSectors. Each operation loads a key, locates the card and
 * authenticates a sector before reading or writing, and failures along that path throw
 * ServiceException. A card that still accepts the factory key is treated as blank.
 */
using NLog;
using MiveDor.Cashier.Device.CardReader;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Linq;

namespace MiveDor.Cashier.Service.Sys.CardReader
{
    /// <summary>
    /// 宇友读卡器
    /// </summary>
    public class MWU010CardAccessor : CardAccessorBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 需要加载密码的扇区
        /// </summary>
        private static readonly int[] UseSectors = new int[] { 0, 1 };

        public override Tuple<bool, string, int> Connect(CardReadItemSetting connectParam)
        {
            // A positive return is the reader handle used by every later call; zero or a negative
            // value is logged and reported as a failed connection with handle 0.
            int handle = MifareCardUtils.Init(0, 9600);
            if (handle > 0)
            {
                return new Tuple<bool, string, int>(true, "读卡器初始化成功", handle);
            }
            else
            {
                _logger.Info("读卡器连接失败，返回结果：<{0}>", handle);
                return new Tuple<bool, string, int>(false, "读卡器连接失败", 0);
            }
        }

        public override void Close(int handle)
        {
            MifareCardUtils.Exit(handle);
        }

        /// <summary>
        /// On success the tuple carries the card number; a failed block read returns false with a
        /// message, while a missing card, a blank card or an unknown key throw.
        /// </summary>
        public override Tuple<bool, string> ReadCardNo(int handle, byte[] keyA, bool halt)
        {
            int sector = 0;
            LoadKey(handle, keyA);
            // If sector 0 rejects the store key, the factory key is tried: acceptance means a
            // blank card, anything else an unrecognised one.
            LocateCardEnsured(handle);
            //不成功，有可能卡是空白卡，或者卡密码错了
            if (MifareCardUtils.IsFailed(AuthSector(handle, sector)))
            {
                //判断卡片是不是空白
                LoadKey(handle, Mwrf32.FactoryKeyA);
                LocateCardEnsured(handle);
                //扇区验证
                if (MifareCardUtils.IsSuccess(AuthSector(handle, sector)))
                {
                    //重置读头，否则，没认证的话，不允许操作
                    ResetDevice(handle);
                    throw new ServiceException("当前卡是空白卡，请放入正确的卡");
                }
                throw new ServiceException("无法识别的卡");
            }
            // Authenticates sector 0 again before reading its block 1; that block's content is not
            // used, and only whether the read succeeds counts.
            AuthSectorEnsured(handle, sector);

            //读块数据第1块预留，不理
            var result = MifareCardUtils.ReadBlock(handle, sector, 1);

            //---------------------以下是卡号------------------
            sector = 1;
            AuthSectorEnsured(handle, sector);

            //读块数据
            var cardPart1 = MifareCardUtils.ReadBlock(handle, sector, 0);
            //读块数据
            var cardPart2 = MifareCardUtils.ReadBlock(handle, sector, 1);

            if (result.Item1 == false || cardPart1.Item1 == false || cardPart2.Item1 == false)
                return new Tuple<bool, string>(false, "读卡失败，无法识别的卡");

            // The two 16-byte blocks are joined and the NUL padding removed, so a number shorter
            // than 32 bytes comes back without trailing zeros.
            string cardNo = (cardPart1.Item2 + cardPart2.Item2).Replace("\0", "");

            _logger.Info("读卡成功，卡号：[" + cardNo + "]");

            Beep(handle);

            if (halt)
            {
                MifareCardUtils.Halt(handle);
            }
            else
            {
                ResetDevice(handle);
            }
            return new Tuple<bool, string>(true, cardNo);
        }

        /// <summary>
        /// 复位设备
        /// </summary>
        private static void ResetDevice(int handle)
        {
            Mwrf32.rf_reset(handle, 30);
        }

        /// <summary>
        /// Tries the factory key first so blank cards can be written, then the store key for cards
        /// already issued; if both fail it throws before anything is written.
        /// </summary>
        public override void WriteCardNo(int handle, string cardNo, byte[] keyA, byte[] keyB)
        {
            //验证指定的扇区密码--扇区0
            short resResult = LoadKeyAndAuthSector0(handle, Mwrf32.FactoryKeyA);
            if (MifareCardUtils.IsFailed(resResult))
            {
                //验证指定的扇区密码--扇区0
                resResult = LoadKeyAndAuthSector0(handle, keyA);
                if (MifareCardUtils.IsFailed(resResult))
                {
                    throw new ServiceException("由于卡片密码验证失败，无法写卡");
                }
            }
            //---------------------写扇区0内容--------------------------
            //扇区0，写标识数据
            int sectorNr = 0;
            byte[] identityData = BuildIdentity();
            //扇区0的0块不可写，写入1块
            int blockNr = GetBlockIndex(0, 1);
            AuthSectorEnsured(handle, sectorNr);
            WriteDataEnsured(handle, blockNr, identityData);
            // 设置第0扇区密码
            resResult = Mwrf32.rf_changeb3(handle, sectorNr, keyA, 0/*keyA 可读可写*/, 0, 0, 1/*keyB 可读不可写*/, 0, keyB);
            // The rf_changeb3 result is only logged, so a failed key change does not stop the card
            // number from being written.
            LogResult("rf_changeb3", resResult);

            //---------------------写扇区1内容--------------------------
            sectorNr = 1;
            // Sector 1 authenticates with the key that opened sector 0, since LoadKey loaded it
            // for both sectors; on a blank card that is the factory key, as sector 1's keys change
            // only after its blocks are written.
            AuthSectorEnsured(handle, sectorNr);

            //获取扇区1的块
            int cardNoPart1Nr = GetBlockIndex(sectorNr, 0);
            //获取扇区1的块
            int cardNoPart2Nr = GetBlockIndex(sectorNr, 1);
            // The number is laid into a 32-byte zero-filled buffer and written as two halves:
            // bytes 0-15 to block 4 and bytes 16-31 to block 5; a number longer than 32 characters
            // makes Array.Copy throw.
            byte[] cardNoData = Enumerable.Repeat((byte)0, 32).ToArray();
            Array.Copy(System.Text.Encoding.Default.GetBytes(cardNo), 0, cardNoData, 0, cardNo.Length);
            WriteCardNoPart(handle, cardNoPart1Nr, cardNoData, 0);
            WriteCardNoPart(handle, cardNoPart2Nr, cardNoData, 16);
            // 设置第1扇区密码
            resResult = Mwrf32.rf_changeb3(handle, sectorNr, keyA, 0/*keyA 可读可写*/, 0, 0, 1/*keyB 可读不可写*/, 0, keyB);
            LogResult("rf_changeb3", resResult);

            Beep(handle);
        }

        /// <summary>
        /// Returns Empty when the factory key opens sector 0, Normal when the store key does and
        /// Invalid otherwise; the reader is reset after the check, but a missing card throws from
        /// LocateCardEnsured before the reset.
        /// </summary>
        public override CardFillState GetCardFillState(int handle, byte[] keyA)
        {
            var state = CardFillState.Invalid;
            //以出厂密码读取扇区0
            var resResult = LoadKeyAndAuthSector0(handle, Mwrf32.FactoryKeyA);
            if (MifareCardUtils.IsSuccess(resResult))
            {
                state = CardFillState.Empty;
            }
            else
            {
                //以门店统一密码读取扇区0
                resResult = LoadKeyAndAuthSector0(handle, keyA);
                if (MifareCardUtils.IsSuccess(resResult))
                {
                    state = CardFillState.Normal;
                }
            }
            ResetDevice(handle);
            return state;
        }

        #region 读写数据
        private void LocateCardEnsured(int handle)
        {
            // Item2 holds the card serial, which is only logged.
            var cardLocateResult = MifareCardUtils.Card(handle);
            if (!cardLocateResult.Item1)
            {
                throw new ServiceException("未发现卡，请将卡片正确放到读卡器上，或将卡拿起重新放一下");
            }
            _logger.Info($"发现卡，卡序列号：{cardLocateResult.Item2}");
        }

        /// <summary>
        /// 加载指定密码，并认证第0扇区
        /// </summary>
        private short LoadKeyAndAuthSector0(int handle, byte[] key)
        {
            LoadKey(handle, key); // 宇友IC读卡器需要加载所有密码
            LocateCardEnsured(handle);
            return AuthSector(handle, 0);
        }
        /// <summary>
        /// 获取扇区的块的索引
        /// </summary>
        private static int GetBlockIndex(int sector, int block)
        {
            // Four blocks per sector, e.g. sector 1 block 1 gives absolute block 5.
            return sector * 4 + block;
        }
        /// <summary>
        /// EncryptOneBlock turns the 16 bytes at startIndex into the block that is written.
        /// </summary>
        private static void WriteCardNoPart(int handle, int cardNoPart1Nr, byte[] cardNoData, int startIndex)
        {
            //加密成16字节数据返回
            var blockData = MifareCardUtils.EncryptOneBlock(cardNoData, startIndex);
            //写入块数据
            WriteDataEnsured(handle, cardNoPart1Nr, blockData);
        }
        /// <summary>
        /// 生成标识块数据（16字节）
        /// 字节序：0-3 标识头(0x01,0x00,0x00,0x00)
        /// 字节序：4-11 租户编号(8字节，左侧补充0至8)
        /// 字节序：12-15 生产日期(4字节，MMDD格式)
        /// </summary>
        private static byte[] BuildIdentity()
        {
            // Example: tenant code 123 becomes 00000123, followed by month and day such as 0915,
            // filling bytes 4 to 15; a tenant code longer than 8 characters overruns the 16-byte
            // buffer and makes Array.Copy throw.
            byte[] block0Buffer = new byte[16];
            block0Buffer[0] = 1;
            block0Buffer[1] = 0;
            block0Buffer[2] = 0;
            block0Buffer[3] = 0;
            var tenantCode = ShareData.TenantCode.PadLeft(8, '0');
            var productDate = DateTime.Now.ToString("MMdd");
            var codeAndDate = tenantCode + productDate;
            Array.Copy(System.Text.Encoding.Default.GetBytes(codeAndDate), 0, block0Buffer, 4, codeAndDate.Length);
            return block0Buffer;
        }
        private static void WriteDataEnsured(int handle, int blockNr, byte[] data)
        {
            var resResult = Mwrf32.rf_write(handle, blockNr, data);
            LogResult("rf_write", resResult);
            // Any non-zero result code counts as a failed write.
            if (resResult != 0)
            {
                throw new ServiceException("写入数据失败：无法访问");
            }
        }
        private static void AuthSectorEnsured(int handle, int sector)
        {
            if (MifareCardUtils.IsFailed(AuthSector(handle, sector)))
            {
                throw new ServiceException(string.Format("扇区[{0}]密码验证失败，无法访问", sector));
            }
        }
        private static short AuthSector(int handle, int sector)
        {
            // Passes 0 as the second argument, the same value LoadKey gives rf_load_key.
            var resResult = Mwrf32.rf_authentication(handle, 0, sector);
            LogResult("rf_authentication", resResult);
            return resResult;
        }
        private static void LogResult(string api, short resultCode)
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"IC卡操作-->{api}结果码（0为成功，其他为失败）：{resultCode}");
            }
        }
        #endregion
        /// <summary>
        /// 加载指定扇区需要的密码
        /// </summary>
        private void LoadKey(int handle, byte[] keyA)
        {
            //必须先加载密码
            foreach (var sector in UseSectors)
            {
                // Load results are only logged, not checked.
                short resResult = Mwrf32.rf_load_key(handle, 0, sector, keyA);
                LogResult($"rf_load_key[sector:{sector}]", resResult);
            }
        }
        /// <summary>
        /// 蜂鸣提示 单响
        /// </summary>
        /// <param name="handle">句柄</param>
        private static void Beep(int handle)
        {
            MifareCardUtils.Beep(handle, 25);
        }
    }

}
