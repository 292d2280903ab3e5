using System;
using System.Collections.Generic;
using System.Text;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Port;

namespace MiveDor.Cashier.Tests.Devices
{
    /// <summary>
    /// The serial line to a device, for tests on a machine without serial ports: it opens, keeps
    /// what the program writes, hands the program what the device sends (Receive), and can answer
    /// a command the way the device does (Replies).
    /// </summary>
    public class TestPort : AbstractPort
    {
        private readonly List<byte> _written = new List<byte>();
        private readonly List<byte> _received = new List<byte>();

        /// <summary>
        /// The parameters the program opened the port with.
        /// </summary>
        public PortParam OpenedWith { get; private set; }

        /// <summary>
        /// What the device sends back when it gets a command (whole writes, compared as text).
        /// </summary>
        public Dictionary<string, byte[]> Replies { get; } = new Dictionary<string, byte[]>();

        public override bool CanReceiveData => true;

        public override int BytesToRead
        {
            get
            {
                lock (_received)
                {
                    return _received.Count;
                }
            }
        }

        /// <summary>
        /// Everything written to the device so far.
        /// </summary>
        public byte[] Written
        {
            get
            {
                lock (_written)
                {
                    return _written.ToArray();
                }
            }
        }

        /// <summary>
        /// Bytes the device sends: they wait for ReadAll and go to the port's listeners.
        /// </summary>
        public void Receive(byte[] data)
        {
            lock (_received)
            {
                _received.AddRange(data);
            }

            NotifyDataReceivedAsync(new PortDataReceivedEventArgs { Data = data, DataString = DataEncoding.GetString(data) });
        }

        public override byte[] ReadAll()
        {
            lock (_received)
            {
                var data = _received.ToArray();
                _received.Clear();
                return data;
            }
        }

        public override bool SendData(byte[] data)
        {
            lock (_written)
            {
                _written.AddRange(data);
            }

            if (Replies.TryGetValue(Encoding.ASCII.GetString(data), out var reply))
            {
                Receive(reply);
            }

            return true;
        }

        public override bool SendData(string data)
        {
            return SendData(DataEncoding.GetBytes(data));
        }

        public override bool SendData(string data, Encoding encoding)
        {
            return SendData(encoding.GetBytes(data));
        }

        public override void Custom(Action<object> operation)
        {
        }

        protected override bool OpenInternal(MiveDor.Cashier.Device.Transport.Peripheral.PeripheralType peripheralType = MiveDor.Cashier.Device.Transport.Peripheral.PeripheralType.None, PortParam portParam = null)
        {
            OpenedWith = portParam;
            return true;
        }

        protected override void CloseInternal()
        {
        }
    }
}
