/*
 * Generic base for app messages: each subclass fixes the payload type T and reports one fixed
 * AppMessageType.
 */
namespace MiveDor.Cashier.Business.AppMessaging
{
    public abstract class AppMessage<T>
    {
        /// <summary>
        /// Starts as default(T), which is null for reference payloads, until Data is assigned.
        /// </summary>
        private T _data;

        public abstract AppMessageType MessageType { get; }

        public T Data
        {
            get => _data;
            set => _data = value;
        }
    }
}
