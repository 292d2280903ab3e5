/*
 * Checks that the school-card reader's serial page saves the port type, port name and baud rate
 * where UserService.SchoolPaySerial reads them. Saving must also raise exactly one
 * SchoolPayParaChangeEvent, and a newly built page must load the same values back. Dispose deletes
 * the SchoolPaySerial dictionary entry, so other tests start with nothing saved.
 */
using System;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Service.Sys;
using Prism.Events;
using Xunit;

namespace MiveDor.Cashier.Tests.Settings
{
    /// <summary>
    /// Job 16: the school-card reader's serial page (SchoolPaySetView) saves the port the reader
    /// (HaimaPayManger) opens on, and tells the hardware settings page to show it.
    /// </summary>
    [Collection("Program")]
    public class SchoolPaySettingTests : IDisposable
    {
        public void Dispose()
        {
            new DictionaryService().DeleteByKey("SchoolPaySerial");
        }

        [Fact]
        public void The_school_card_readers_port_saved_on_its_page_is_the_one_the_reader_opens_on()
        {
            var events = new EventAggregator();
            var changed = 0;
            // Prism holds subscribers weakly by default and could collect this lambda before the
            // save, so its reference is kept alive.
            events.GetEvent<SchoolPayParaChangeEvent>().Subscribe(() => changed++, keepSubscriberReferenceAlive: true);

            var page = new SchoolPaySetViewModel(events) { IsUsb = true, PortName = "COM7", BaudRate = 19200 };
            page.SaveSerial();

            var serial = new UserService().SchoolPaySerial();
            // IsUsb = true is stored as PortType.Usb, and the port and baud rate are kept as
            // given.
            Assert.Equal((PortType.Usb, "COM7", 19200), (serial.PortType, serial.PortName, serial.ComBaudRate));
            Assert.Equal(1, changed);
            // The same aggregator is passed to a fresh page, which must show the saved values
            // without SaveSerial being called again.
            var reopened = new SchoolPaySetViewModel(events);
            Assert.Equal((true, "COM7", 19200), (reopened.IsUsb, reopened.PortName, reopened.BaudRate));
        }
    }
}
