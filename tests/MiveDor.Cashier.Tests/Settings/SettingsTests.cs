/*
 * Checks that settings written through the program's services and view models survive a reload and
 * reach the global state the till reads after login. That state is the PrintManager singleton,
 * GlobalData.Instance.IsOnline, the static ProductSetting values and HotKeyManager. Every test
 * shares one dictionary config store and the hot-key table. Dispose therefore deletes each config
 * key these tests touch, clears the hot keys, resets PrintManager's current printer and print
 * count, and ends any back-end session. The "Program" collection stops these tests from running in
 * parallel with the others that share this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.CardReader;
using MiveDor.Cashier.Service.HttpRequest;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Print;
using MiveDor.Cashier.Service.Sys.Setting;
using Newtonsoft.Json;
using MiveDor.Cashier.Tests.Support;
using Prism.Events;
using Prism.Services.Dialogs;
using Xunit;

namespace MiveDor.Cashier.Tests.Settings
{
    /// <summary>
    /// Job 16: what the settings screens save and load through the program's services (receipt
    /// printers, ticket types, card reader, hot keys, sale and product settings), read back after
    /// a restart and applied by the till after login.
    /// </summary>
    [Collection("Program")]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Used both to read and write raw config values directly and to delete them afterwards.
        /// </summary>
        private readonly DictionaryService _dictionary = new DictionaryService();

        public void Dispose()
        {
            // Deleting these keys lets the next test load each setting as if nothing had been
            // saved.
            foreach (var key in new[] { "usingPriters", "tickets", "CardReaderBrand", "IsEnableShortcutKeys", "payParament", "productShow" })
            {
                _dictionary.DeleteByKey(key);
            }

            new EntityBaseDAL<pos_hotkey_new>().DeleteAll();
            // Called after the productShow key is gone; its result is discarded and only what the
            // call changes matters.
            new ProductSettingService().GetProductShowInfo();
            // PrintManager is a singleton that the printer and ticket tests change; for example,
            // the ticket test leaves printCount at 2.
            PrintManager.Instance.CurPrinterObject = null;
            PrintManager.Instance.printCount = 1;
            BackEnd.EndSession();
        }

        [Fact]
        public void Receipt_printers_keep_one_in_use_per_usage_and_the_one_in_use_is_the_tills_printer_after_login()
        {
            var printers = new ReceiptPrintService();
            // With no printers saved, the first customer-receipt printer becomes the one in use,
            // so inUse is printer 1.
            printers.SavePrinter(Printer(1, "前台"), true, out var inUse);
            Assert.Equal(1, inUse.Id);
            // A second customer-receipt printer saved as in use takes over from printer 1. Printer
            // 3 has its own usage, so it is in use for kitchen tickets alongside printer 2.
            printers.SavePrinter(Printer(2, "前台新机"), true, out inUse);
            printers.SavePrinter(Printer(3, "厨房", ReceiptPrinterUsage.KitchenToDo), true, out _);

            var saved = printers.GetPrinters();
            // Index follows the order of saving: 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }, saved.Select(o => o.Index));
            // Exactly one printer per usage is in use: 2 for customer receipts and 3 for the
            // kitchen.
            Assert.Equal(new long[] { 2, 3 }, saved.Where(o => o.IsUsing).Select(o => o.Id));
            Assert.Equal(2, inUse.Id);
            // after login the till prints receipts on the printer in use
            PrinterSetViewModel.ApplySavedPrinter();
            // ApplySavedPrinter puts the customer-receipt printer in use, not the kitchen one, on
            // PrintManager.
            Assert.Equal(2, PrintManager.Instance.CurPrinterObject.Id);
            // The print method comes from brand 2 in the Printer helper.
            Assert.Equal("PosDriverPrint", PrintManager.Instance.CurPrinterObject.PrintMethodName);

            // deleting the printer in use hands its place to the other receipt printer
            printers.DeletePrinter(saved.Single(o => o.Id == 2), out inUse);
            // With printer 2 gone, printer 1 is the only customer-receipt printer left and becomes
            // the one in use.
            Assert.Equal(1, inUse.Id);
            // Applied again so PrintManager picks up the printer that took over.
            PrinterSetViewModel.ApplySavedPrinter();
            Assert.Equal(1, PrintManager.Instance.CurPrinterObject.Id);
        }

        [Fact]
        public void Ticket_types_start_from_their_defaults_and_keep_what_was_saved_for_the_print_queue()
        {
            // With no tickets key saved, four types start checked, and any other default type
            // starts unchecked.
            var defaults = TicketTypeViewModel.LoadTicketsSettingWithCompensation();
            Assert.Equal(new[] { PrintTicketEnum.PayTicket, PrintTicketEnum.ShiftTicket, PrintTicketEnum.RechargeTicket, PrintTicketEnum.ReverserRechargeTicket },
                defaults.Where(o => o.IsChecked).Select(o => o.PrintTicketEnum));
            // Loading the defaults also writes them under the tickets key, one entry per type.
            Assert.Equal(defaults.Count, JsonConvert.DeserializeObject<List<PrintTicketConfig>>(_dictionary.GetConfigValue("tickets")).Count);

            // saved by an older version: two copies of the sale receipt, no recharge tickets; the
            // types it did not know keep their defaults
            _dictionary.ReplaceConfig("tickets", JsonConvert.SerializeObject(new[]
            {
                new PrintTicketConfig { PrintTicketEnum = PrintTicketEnum.PayTicket, IsChecked = true, PrintCount = 2 },
                new PrintTicketConfig { PrintTicketEnum = PrintTicketEnum.RechargeTicket, IsChecked = false }
            }));
            // Saved entries keep their values and types missing from the save keep their defaults.
            // The list follows the default order, not the saved one.
            var loaded = TicketTypeViewModel.LoadTicketsSettingWithCompensation();
            Assert.Equal(defaults.Select(o => o.PrintTicketEnum), loaded.Select(o => o.PrintTicketEnum));
            Assert.False(loaded.Single(o => o.PrintTicketEnum == PrintTicketEnum.RechargeTicket).IsChecked);
            Assert.True(loaded.Single(o => o.PrintTicketEnum == PrintTicketEnum.ShiftTicket).IsChecked);
            // The PayTicket entry's PrintCount of 2 is copied to PrintManager on load.
            Assert.Equal(2, PrintManager.Instance.printCount);
            // Unchecked types are refused by the print queue; ShiftTicket, left at its checked
            // default, is allowed.
            Assert.False(PrintManager.Instance.CanPrint(new TicketBase { TicketType = PrintTicketEnum.RechargeTicket }));
            Assert.True(PrintManager.Instance.CanPrint(new ShiftTicket()));

            // an unreadable setting falls back to the defaults and is left as it was
            _dictionary.ReplaceConfig("tickets", "{broken");
            // Text that is not valid JSON gives the defaults, with RechargeTicket checked again.
            Assert.True(TicketTypeViewModel.LoadTicketsSettingWithCompensation().Single(o => o.PrintTicketEnum == PrintTicketEnum.RechargeTicket).IsChecked);
            // The bad text is not overwritten by the defaults.
            Assert.Equal("{broken", _dictionary.GetConfigValue("tickets"));
        }

        [Fact]
        public void The_card_reader_chosen_in_the_settings_is_the_one_the_card_reader_manager_reads()
        {
            var settings = new SettingViewModel(GlobalContainer.Resolve<ILoginService>());
            // With no CardReaderBrand saved, InitCard selects None, and the reader manager refuses
            // to read with a ServiceException.
            settings.InitCard();
            Assert.Equal(CardReadBrandEnum.None, settings.SelectedCardReader);
            Assert.Equal("未设置读卡器", Assert.Throws<ServiceException>(() => SmartCardManager.Instance.ReadCardNo(new byte[6])).Message);

            // the card reader setting as the reader manager keeps it
            _dictionary.SaveConfigJson("CardReaderBrand", new CardReadItemSetting { BrandName = CardReadBrandEnum.索利克_302HU.ToString() });
            // InitCard is run again because the view model only reads the setting when it is
            // called.
            settings.InitCard();

            Assert.Equal(CardReadBrandEnum.索利克_302HU, settings.SelectedCardReader);
        }

        [Fact]
        public void Hot_keys_show_on_the_till_only_once_switched_on_in_the_hot_key_settings()
        {
            // With nothing saved, hot keys are off.
            Assert.False(HotKeyManager.IsEnableHotKey());
            // the hot key settings save the switch as the text of a bool
            _dictionary.SaveConfig("IsEnableShortcutKeys", true.ToString());
            Assert.True(HotKeyManager.IsEnableHotKey());

            var hotKeys = new EntityBaseDAL<pos_hotkey_new>();
            // modifiers = 2 goes with the Ctrl+F2 name.
            hotKeys.Insert(new pos_hotkey_new { id = 1, hotkeyType = (int)MivedorHotKeyType.M_GoodsQuantity, keyName = "Ctrl+F2", keyValue = 91, modifiers = 2 });
            hotKeys.Insert(new pos_hotkey_new { id = 2, hotkeyType = (int)MivedorHotKeyType.M_GoodsQuantity, keyName = "F9", keyValue = 98 });
            // A key name of just a space counts as no key.
            hotKeys.Insert(new pos_hotkey_new { id = 3, hotkeyType = (int)MivedorHotKeyType.M_GoodsPrice, keyName = " " });
            var saved = hotKeys.GetAll().ToList();

            // Of the two quantity keys, only Ctrl+F2, inserted first, is shown, wrapped in
            // parentheses.
            Assert.Equal("(Ctrl+F2)", HotKeyManager.GetHotKeyStr(saved, MivedorHotKeyType.M_GoodsQuantity));
            Assert.Equal("", HotKeyManager.GetHotKeyStr(saved, MivedorHotKeyType.M_GoodsPrice));
            // A type with no saved key gives an empty string, the same as the blank name above.
            Assert.Equal("", HotKeyManager.GetHotKeyStr(saved, MivedorHotKeyType.M_GoodsDiscount));
        }

        [Fact]
        public void Hardware_settings_are_saved_and_read_back_and_an_n7_box_bound_by_another_user_is_let_go()
        {
            var posSettings = new PosSettingService();
            var config = posSettings.GetSaleConfig();
            config.N7DHCode = "AA-BB-CC";
            config.N7UserId = "2002";
            // The N7 box is saved as bound by user 2002, while the logged-in user below is 1001.
            posSettings.SaveSaleConfig(config);
            Global.UserInfo = new UserInfo { userId = "1001" };

            // Opening the page as a different user lets the box go: no N7 code is shown, and the
            // saved code and user are cleared.
            var page = OpenedHardwareSettings();
            Assert.True(page.IsConsumer);
            Assert.Null(page.N7DHCode);
            // the N5/N6 card reading switched from the consumer mode to the recharge mode
            page.IsConsumer = false;

            // Setting IsConsumer is enough to save it; a reopened page and the saved config both
            // show the recharge mode.
            Assert.False(OpenedHardwareSettings().IsConsumer);
            var saved = posSettings.GetSaleConfig();
            Assert.Equal(NFCType.Recharge, saved.NFCType);
            Assert.Null(saved.N7DHCode);
            // After the release the user id is an empty string, not null.
            Assert.Equal("", saved.N7UserId);
        }

        [Fact]
        public async Task Binding_an_n7_box_stores_the_terminal_chosen_from_the_stores_devices()
        {
            // This test runs its own server so it can add devices before logging in; using
            // disposes it at the end.
            using var server = BackEnd.Start();
            server.Data.Devices.Add(new JsonObject { ["storeId"] = BackEnd.StoreId, ["terminalModel"] = "N7", ["terminalNo"] = "N7-0001", ["terminalMac"] = "AA-01" });
            server.Data.Devices.Add(new JsonObject { ["storeId"] = BackEnd.StoreId, ["terminalModel"] = "N7", ["terminalNo"] = "N7-0002", ["terminalMac"] = "AA-02" });
            // This device belongs to another store (9999), so LoadTerminals must leave it out.
            server.Data.Devices.Add(new JsonObject { ["storeId"] = 9999L, ["terminalModel"] = "N7", ["terminalNo"] = "N7-0009", ["terminalMac"] = "AA-09" });
            var user = await BackEnd.Login(server);

            var dialog = new N7BindingViewModel(new N7Service());
            await dialog.LoadTerminals();
            Assert.Equal(new[] { "N7-0001", "N7-0002" }, dialog.Terminals.Select(o => o.TerminalNo));
            // The second terminal is chosen, so its MAC AA-02 and number N7-0002 are what must be
            // stored.
            dialog.SelectedTerminal = dialog.Terminals[1];

            // 绑定 on the hardware settings page, the dialog confirmed
            var page = new HardwareSettingViewModel(null, null, null, GlobalContainer.Resolve<IEventAggregator>(), null, new ConfirmedDialog(dialog), null);
            // OnNavigatedTo loads the saved settings before the edit command runs.
            page.OnNavigatedTo(null);
            // The command opens the binding dialog through ConfirmedDialog, which confirms it
            // straight away.
            page.EditN7Command.Execute();

            Assert.Equal("AA-02", page.N7DHCode);
            var saved = new PosSettingService().GetSaleConfig();
            Assert.Equal("AA-02", saved.N7DHCode);
            Assert.Equal("N7-0002", saved.N7TerminalId);
            // The binding records the logged-in user, so the release rule in the hardware test can
            // later compare users.
            Assert.Equal(user.userId, saved.N7UserId);
        }

        [Fact]
        public void Sale_settings_start_from_their_defaults_and_saving_offline_mode_takes_the_till_offline()
        {
            var posSettings = new PosSettingService();
            var config = posSettings.GetSaleConfig();
            // With nothing saved, the sale settings are the grocery version, weight type "0" and
            // online.
            Assert.Equal(BusinessVersion.GroceryVersion, config.BusinessVersion);
            Assert.Equal("0", config.WeightType);
            Assert.False(config.IsOfflineMode);

            config.IsOfflineMode = true;
            config.CashBoxSelected = "点击支付方式弹出";
            config.MaxPrice = 9999m;
            posSettings.SaveSaleConfig(config);

            // Saving offline mode switches the till's global online flag at once.
            Assert.False(GlobalData.Instance.IsOnline);
            var saved = posSettings.GetSaleConfig();
            Assert.True(saved.IsOfflineMode);
            Assert.Equal("点击支付方式弹出", saved.CashBoxSelected);
            Assert.Equal(9999m, saved.MaxPrice);

            saved.IsOfflineMode = false;
            posSettings.SaveSaleConfig(saved);
            // Saving it off again brings the till back online.
            Assert.True(GlobalData.Instance.IsOnline);
        }

        [Fact]
        public void Product_display_settings_start_from_their_defaults_and_the_sell_screens_fast_record_switch_is_saved()
        {
            var productSettings = new ProductSettingService();
            // With nothing saved, the display type is "0" and both the price display and fast
            // record are on.
            var show = productSettings.GetProductShowInfo();
            Assert.Equal("0", show.GoodsShowType);
            Assert.True(show.showPrice);
            Assert.True(show.IsFastRecord);

            show.GoodsShowType = "1";
            show.showPrice = false;
            productSettings.SaveProductShowInfo(show);
            // Saving also updates the static ProductSetting values that the sell screen reads.
            Assert.Equal("1", ProductSetting.GoodsShowType);

            // the sell screen switches fast record off through the shared product setting
            ProductSetting.UpdateIsFastRecord(false);

            // UpdateIsFastRecord writes to the store: the reload shows it off, while the other
            // saved values are unchanged.
            var saved = productSettings.GetProductShowInfo();
            Assert.False(saved.IsFastRecord);
            Assert.False(ProductSetting.IsFastRecord);
            Assert.Equal("1", saved.GoodsShowType);
            Assert.False(saved.showPrice);
        }

        /// <summary>
        /// The hardware settings page as navigating to it opens it.
        /// </summary>
        private static HardwareSettingViewModel OpenedHardwareSettings()
        {
            // Only the event aggregator is supplied; the other services are null, as these calls
            // do not use them.
            var page = new HardwareSettingViewModel(null, null, null, GlobalContainer.Resolve<IEventAggregator>(), null, null, null);
            // Passing null as the navigation context loads the saved settings, as opening the page
            // does.
            page.OnNavigatedTo(null);
            return page;
        }

        /// <summary>
        /// The dialog service showing the N7 binding dialog and its 确定 pressed.
        /// </summary>
        private sealed class ConfirmedDialog : IDialogService
        {
            /// <summary>
            /// The view model whose confirm command stands in for the user pressing the confirm
            /// button.
            /// </summary>
            private readonly N7BindingViewModel _dialog;

            public ConfirmedDialog(N7BindingViewModel dialog)
            {
                _dialog = dialog;
            }

            public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback)
            {
                // Only modal dialogs are expected, so a non-modal Show fails the test.
                throw new NotSupportedException();
            }

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
            {
                Assert.Equal(nameof(N7BindingView), name);
                // The page's callback is hooked to RequestClose before confirming, so the close
                // raised by ConfirmCommand reaches the page; in the other order the result would
                // be lost.
                _dialog.RequestClose += callback;
                _dialog.ConfirmCommand.Execute();
            }
        }

        /// <summary>
        /// The given name goes into BrandName. The port, paper width and driver port type are the
        /// same for every printer the tests build.
        /// </summary>
        private static PrinterObject Printer(long id, string name, ReceiptPrinterUsage usage = ReceiptPrinterUsage.CustomerReceipt)
        {
            // Single fails the test unless exactly one supported brand has BrandId 2.
            var brand = new ReceiptPrintService().GetSupportedBrands().Single(o => o.BrandId == 2);
            return new PrinterObject
            {
                Id = id,
                BrandId = brand.BrandId,
                BrandName = name,
                PrintMethodName = brand.PrintMethodName,
                PortType = PortType.DRIVE,
                COM_PORT_NAME = "POS-58",
                PageType = PagerType._58mmTicket,
                Usage = usage
            };
        }
    }
}
