using System;

namespace MiveDor.Cashier.Device.CardReader
{
    /// <summary>
    /// Every method reports failure through Item1 plus a message instead of throwing, so callers
    /// must check Item1 before using a card number or message.
    /// </summary>
    public interface CardReaderInterface//读卡器的抽象接口
    {
        /// <summary>
        /// 初始化卡口
        /// </summary>
        /// <returns>返回Item1是否正确返回Item2异常的消息 </returns>
        Tuple<bool, string> Init();

        /// <summary>
        /// 寻卡
        /// </summary>
        /// <returns>返回Item1是否正确返回Item2异常的消息</returns>
        Tuple<bool, string> SearchCard();

        /// <summary>
        /// 加载key
        /// </summary>
        /// <param name="_key"></param>
        /// <returns>返回Item1是否正确返回Item2异常的消息</returns>
        Tuple<bool, string> LoadKey(string _key);

        /// <summary>
        /// 读卡
        /// </summary>
        /// <returns>返回Item1是否正确，返回Item2卡号返回Item3，异常的消息</returns>
        Tuple<bool, string, string> ReadCard();

        /// <summary>
        /// 写卡
        /// </summary>
        /// <returns>返回Item1是否正确，返回异常的消息</returns>
        Tuple<bool, string> WriteCard(string _data);

    }
}
