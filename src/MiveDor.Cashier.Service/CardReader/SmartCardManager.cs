/*
 * Opens a card reader for one operation, runs that operation, and closes the reader again. Each
 * public method puts its card logic in a delegate and hands it to OperateDevice. OperateDevice
 * loads the saved reader setting unless one is passed in, picks an accessor by brand name,
 * connects, and calls the delegate with the connection handle. Results are written into the
 * caller's local variable by the delegate. Any failure before the delegate runs is thrown as an
 * exception rather than returned.
 */
using MiveDor.Cashier.Device.CardReader;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.CardReader;
using System;
namespace MiveDor.Cashier.Service.CardReader
{
    /// <summary>
    /// 智能卡管理器，定义了智能卡的基本操作
    /// </summary>
    public class SmartCardManager : Singleton<SmartCardManager>
    {
        private readonly static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Reads the saved reader configuration for LoadSettingEnsured.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="brand">智能卡类型</param>
        /// <returns>第一个参数表示是否成功，第二个参数表示信息</returns>
        public Tuple<bool, string> TestConnect(CardReadBrandEnum brand)
        {
            // This default is never returned. A failed connect throws, and a successful one
            // replaces it with (true, "").
            var result = new Tuple<bool, string>(false, "未知错误");
            // Only BrandName is filled in, so Connect gets this brand with all other setting
            // fields left at their defaults. The enum member's name must match a case in
            // CreateCardAccessor.
            var setting = new CardReadItemSetting { BrandName = brand.ToString() };
            OperateDevice((cardAccessor, handle) =>
            {
                result = new Tuple<bool, string>(true, "");
            }, setting);
            return result;
        }

        /// <summary>
        /// 读卡
        /// </summary>
        /// <returns>第一个参数表示是否成功，成功时第二个参数表示卡号，失败时表示信息</returns>
        public Tuple<bool, string> ReadCardNo(byte[] keyA)
        {
            var result = new Tuple<bool, string>(false, "未知错误");
            OperateDevice((cardAccessor, handle) =>
            {
                // The accessor's tuple is returned as is: the card number on success, or its
                // message on failure.
                result = cardAccessor.ReadCardNo(handle, keyA, false);
            });
            return result;
        }

        /// <summary>
        /// 写卡
        /// </summary>
        /// <param name="cardNo">卡号</param>
        public void WriteCard(string cardNo, byte[] keyA, byte[] keyB)
        {
            // Checked before any device access, so a missing key never opens the reader.
            if (keyA == null || keyB == null)
                throw new ServiceException("卡片密码不能为空");

            OperateDevice((cardAccessor, handle) =>
            {
                cardAccessor.WriteCardNo(handle, cardNo, keyA, keyB);
            });
        }

        /// <summary>
        /// 获取卡的填充状态，可读写、需写磁、无磁
        /// </summary>
        public CardFillState GetCardFillState(byte[] keyA)
        {
            var result = CardFillState.None;
            OperateDevice((cardAccessor, handle) =>
            {
                result = cardAccessor.GetCardFillState(handle, keyA);
            });
            return result;
        }

        /// <summary>
        /// 操作卡时，自动处理获取Setting、创建实例、打开端口、释放端口等操作，只需要把具体逻辑代码放到委托即可
        /// </summary>
        /// <param name="operation">operation</param>
        private void OperateDevice(Action<ICardAccessor, int> operation, CardReadItemSetting readerSetting = null)
        {
            // Stays 0 if Connect fails or throws, so Close then receives 0.
            var handle = 0;
            ICardAccessor cardAccessor = null;
            try
            {
                // A null setting means "use the saved one". TestConnect passes its own setting so
                // it can try a brand that has not been saved.
                if (readerSetting == null)
                    readerSetting = LoadSettingEnsured();

                cardAccessor = CreateCardAccessor(readerSetting.BrandName);
                var connectResult = cardAccessor.Connect(readerSetting);
                // A failed connect still reaches the finally block, which closes the accessor.
                if (!connectResult.Item1)
                    throw new ServiceException("连接失败：" + connectResult.Item2);

                handle = connectResult.Item3;
                operation?.Invoke(cardAccessor, handle);
            }
            finally
            {
                // Runs on success and on failure. If CreateCardAccessor threw, no accessor exists
                // and nothing is closed.
                cardAccessor?.Close(handle);
            }
        }

        private CardReadItemSetting LoadSettingEnsured()
        {
            // The setting is stored under the key "CardReaderBrand". A null result means no reader
            // has been configured.
            var result = _dictionaryService.GetConfigModel<CardReadItemSetting>("CardReaderBrand");
            if (result == null)
                throw new ServiceException("未设置读卡器");

            return result;
        }

        private static ICardAccessor CreateCardAccessor(string brandName)
        {
            ICardAccessor accessor;
            // Matching is exact and case-sensitive. Any other name, including null, throws a
            // ServiceException naming the unsupported model.
            switch (brandName)
            {
                case "明华_U010":
                    accessor = new MWU010CardAccessor();
                    break;
                case "索利克_302HU":
                    accessor = new SuoLiKe302CardAccessor();
                    break;
                default:
                    throw new ServiceException($"暂不支持当前读卡器型号[{brandName}]");
            }
            return accessor;
        }
    }
}
