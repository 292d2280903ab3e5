/*
 * Manages receipt printers kept as one JSON list under a single config key. The constructor loads
 * that list once, and Printers and UsingPrinters hold the same PrinterObject instances, so an
 * IsUsing change is visible in both. Selecting a printer rewrites every IsUsing flag, saves the
 * whole list back and sets the print manager's current printer. ApplySavedPrinter is static and
 * reads the saved list again, so it runs without an instance of this view model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 小票打印机设置：已添加的打印机、选用的打印机、试打印。打印机保存在本地配置
    /// </summary>
    public class PrinterSetViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 小票打印机的保存键
        /// </summary>
        private const string PrinterConfigKey = "usingPriters";

        private static readonly DictionaryService _dictionaryService = new DictionaryService();

        public PrinterSetViewModel()
        {
            var printers = LoadPrinters();
            Printers = new ObservableCollection<PrinterObject>(printers);
            UsingPrinters = new ObservableCollection<PrinterObject>(printers.Where(o => o.IsUsing));
            TestPrintCommand = new DelegateCommand<PrinterObject>(TestPrint);
        }

        /// <summary>
        /// 已添加的打印机
        /// </summary>
        public ObservableCollection<PrinterObject> Printers { get; }

        /// <summary>
        /// 选用的打印机
        /// </summary>
        public ObservableCollection<PrinterObject> UsingPrinters { get; }

        public DelegateCommand<PrinterObject> TestPrintCommand { get; }

        /// <summary>
        /// 选用一台打印机作为小票打印机并保存
        /// </summary>
        public void SetSelctedUsingPrinter(PrinterObject printer)
        {
            if (printer == null)
                return;

            foreach (var item in Printers)
            {
                // A printer counts as chosen when it is the same object or shares its Id, so two
                // entries with one Id would both be marked in use and both appear in
                // UsingPrinters.
                item.IsUsing = ReferenceEquals(item, printer) || item.Id == printer.Id;
            }

            UsingPrinters.Clear();
            foreach (var item in Printers.Where(o => o.IsUsing))
            {
                UsingPrinters.Add(item);
            }

            // The full list is saved, not just the chosen printer, because the IsUsing flag on
            // each entry is what the constructor and ApplySavedPrinter read back.
            _dictionaryService.SaveConfigJson(PrinterConfigKey, Printers.ToList());
            PrintManager.Instance.CurPrinterObject = printer;
            _logger.Info($"选用小票打印机：{printer.BrandName}，{printer.PrintMethodName}");
        }

        private void TestPrint(PrinterObject printer)
        {
            var result = PrintManager.Instance.TestPrint(printer, PrintManager.Instance.CloneReceiptTicketTemplate());
            Toast.Show(result.Item1 ? "已发送试打印" : result.Item2);
        }

        /// <summary>
        /// 把保存的选用打印机交给打印管理
        /// </summary>
        public static void ApplySavedPrinter()
        {
            // When no saved printer is marked in use, the print manager's current printer is left
            // as it was.
            var printer = LoadPrinters().FirstOrDefault(o => o.IsUsing);
            if (printer != null)
            {
                PrintManager.Instance.CurPrinterObject = printer;
            }
        }

        private static List<PrinterObject> LoadPrinters()
        {
            // A missing config yields an empty list, so callers never get null.
            return _dictionaryService.GetConfigModel<List<PrinterObject>>(PrinterConfigKey) ?? new List<PrinterObject>();
        }
    }
}
