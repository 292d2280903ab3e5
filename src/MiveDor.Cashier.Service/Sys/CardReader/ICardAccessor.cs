/*
 * Declares card-reader access. Connect returns a success flag, a message and an int handle. The
 * later calls take that handle to close the reader or to read, write and check a card number,
 * using byte-array keys.
 */
using MiveDor.Cashier.Device.CardReader;
using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Service.Sys.CardReader
{
    /// <summary>
    /// 读卡器消息服务
    /// </summary>
    public interface ICardAccessor
    {
        /// <summary>
        /// 连接读卡器
        /// </summary>
        /// <param name="connectParam">连接参数</param>
        Tuple<bool, string,int> Connect(CardReadItemSetting connectParam);

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close(int handle);

        void WriteCardNo(int handle, string cardNo, byte[] keyA, byte[] keyB);
        /// <summary>
        /// Returns a success flag paired with a string, like the first two items of Connect's
        /// result.
        /// </summary>
        Tuple<bool, string> ReadCardNo(int handle, byte[] keyA, bool halt);
        CardFillState GetCardFillState(int handle, byte[] keyA);

    }
}
