/*
 * Abstract base that implements ICardAccessor by declaring every card operation abstract. Each
 * concrete reader supplies its own connect, close, card-number read and write, and fill-state
 * check, all addressed by an int handle.
 */
using MiveDor.Cashier.Device.CardReader;
using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Service.Sys.CardReader
{
    public abstract class CardAccessorBase : ICardAccessor
    {
        public abstract Tuple<bool, string, int> Connect(CardReadItemSetting connectParam);

        public abstract void Close(int handle);

        public abstract Tuple<bool, string> ReadCardNo(int handle, byte[] keyA, bool halt);
        
        public abstract void WriteCardNo(int handle, string cardNo, byte[] keyA, byte[] keyB);

        public abstract CardFillState GetCardFillState(int handle, byte[] keyA);
    }
}
