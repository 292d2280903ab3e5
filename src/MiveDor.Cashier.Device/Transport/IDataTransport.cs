/*
 * Contract for a byte channel to a peripheral. It is opened for a peripheral type and port
 * settings and can send raw bytes or strings. Input can then be read from the buffer or received
 * through an event.
 */
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using System;
using System.Text;

namespace MiveDor.Cashier.Device.Transport
{
    public interface IDataTransport
    {
        Encoding DataEncoding { get; set; }
        int BytesToRead { get; }
        bool IsOpen { get; }
        /// <summary>
        /// Both arguments are optional: if they are omitted, they default to PeripheralType.None
        /// and a null PortParam.
        /// </summary>
        bool Open(PeripheralType peripheralType = PeripheralType.None, PortParam portParam = null);
        void Close();
        bool SendData(byte[] data);
        bool SendData(string data);
        bool SendData(string data, Encoding encoding);
        bool CanReceiveData { get; }
        event DataReceivedEventHandler OnDataReceived;

        /// <summary>
        /// 全部读取
        /// </summary>
        /// <returns></returns>
        byte[] ReadAll();

        /// <summary>
        /// 自定义操作
        /// </summary>
        /// <param name="operation"></param>
        void Custom(Action<object> operation);
    }
}
