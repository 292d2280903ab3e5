using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Weight;
using MiveDor.Cashier.Device.Weight.PricingScales;
using MiveDor.Cashier.Device.Weight.PricingScales.DaHua;
using MiveDor.Cashier.Device.Weight.Scale.PricingScales;
using Xunit;

namespace MiveDor.Cashier.Tests.Devices
{
    /// <summary>
    /// Job 14, pricing scales: the weight a serial scale reports, read by the scale class the
    /// electronic balance settings open (here DaHua in its ACS mode) through its port, and what a
    /// serial port hands to the devices listening to it.
    /// </summary>
    public class PricingScaleTests
    {
        [Fact]
        public void The_scale_is_asked_for_its_weight_and_its_answer_or_its_own_line_is_read_as_kilograms()
        {
            var port = new TestPort();
            var scale = new DaHuaAcsPricingScale { Transport = port };
            Assert.Equal(WeightData.Error, scale.GetWeight());
            Assert.True(scale.Open(new PortParam { PortType = PortType.SerialPort, PortName = "COM2", ComBaudRate = 9600, ComParity = Parity.None, ComDataBits = 8, ComStopBits = StopBits.One }));
            Assert.Equal("COM2", port.OpenedWith.PortName);

            // asked with "P", the scale answers STX, a space, six weight characters and " KG"
            port.Replies["P"] = Frame("\u0002 01.234 KG");
            Assert.Equal(new WeightData(WeightStatus.Stable, 1.234m), scale.GetWeight());
            Assert.Equal(Encoding.ASCII.GetBytes("P"), port.Written);

            // a scale sending on its own: weight, price and amount, each padded, ending LF CR; the
            // newest line counts
            port.Replies.Clear();
            port.Receive(Frame("01234  01280  001580\n\r00560  01280  000717\n\r"));
            Assert.Equal(new WeightData(WeightStatus.Stable, 0.560m), scale.GetWeight());
            port.Receive(Frame("00000  01280  000000\n\r"));
            Assert.Equal(WeightData.NoWeight, scale.GetWeight());

            // noise is no weight
            port.Receive(Frame("ERR\r\n"));
            Assert.Equal(WeightData.Error, scale.GetWeight());

            scale.Close();
            Assert.False(port.IsOpen);
            Assert.Equal(WeightData.Error, scale.GetWeight());
        }

        // OS2X: status letter, seven weight characters and the unit between 01 02 and 03 04; ACS:
        // six weight characters between STX space and " KG"
        [Theory]
        [InlineData("OS2X", "S  10.00TL ", "Stable", "0.375")]
        [InlineData("ACS", "-0.500", "Unstable", "-0.5")]
        public void A_reading_in_taels_or_below_zero_is_read_as_its_kilograms(string model, string reading, string status, string kilograms)
        {
            TransportPricingScale scale = model == "OS2X" ? new AclasOs2xScale() : new DaHuaAcsPricingScale();
            string frame = model == "OS2X" ? "\u0001\u0002" + reading + "\u0003\u0004" : "\u0002 " + reading + " KG";
            Assert.Equal(new WeightData(Enum.Parse<WeightStatus>(status), decimal.Parse(kilograms)), scale.ResolveWeightData(Frame(frame)));
        }

        [Fact]
        public void A_WinTec_scale_s_newest_18_byte_frame_ending_CR_LF_is_read_as_its_weight()
        {
            var port = new TestPort();
            var scale = new WinTecACSScale { Transport = port };
            Assert.True(scale.Open(new PortParam { PortType = PortType.SerialPort, PortName = "COM3", ComBaudRate = 9600 }));

            // "WGT", a separator, the status byte (bit 0 set: stable), six weight characters, "kg",
            // padding, CR LF
            port.Receive(Frame("WGT,1 0.560kg   \r\nWGT,1 1.234kg   \r\n"));
            Assert.Equal(new WeightData(WeightStatus.Stable, 1.234m), scale.GetWeight());
        }

        [Fact]
        public async Task What_a_serial_device_sends_reaches_the_ports_listeners()
        {
            var port = new TestPort();
            port.Open();
            var received = new TaskCompletionSource<PortDataReceivedEventArgs>();
            port.OnDataReceived += (sender, args) => received.TrySetResult(args);

            port.Receive(new byte[] { 0x5A, 0x01, 0x52 });

            var data = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(new byte[] { 0x5A, 0x01, 0x52 }, data.Data);
        }

        private static byte[] Frame(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }
    }
}
