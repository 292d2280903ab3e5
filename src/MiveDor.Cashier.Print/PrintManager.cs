/*
 * Central entry point for printing: a lazily created singleton that holds the receipt and kitchen
 * printers, the ticket template and the per-ticket-type enable flags. Requests pass through
 * CheckPrintable and then PrintInternal, which either queues a closure on a BlockingCollection or
 * runs PrintCore on the calling thread. PrintCore creates a PrintBase subclass by name through
 * reflection and calls its DoPrint. A single background thread takes queued actions in order, so
 * queued jobs run one after another, and it keeps going after a failed job. Opening the cash box
 * uses the same queue.
 */
using System.Collections.Concurrent;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Device;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace MiveDor.Cashier.Print
{
    public class PrintManager
    {
        /// <summary>
        /// The only consumer of _queue; it is started once, from the constructor.
        /// </summary>
        private Thread _worker;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Unbounded queue: QueuePrintTask adds to it and only the DoWork thread takes from it.
        /// </summary>
        private BlockingCollection<Action> _queue = null;
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode builds the instance once, even when
        /// several threads read Instance together; building it starts the worker thread.
        /// </summary>
        private static readonly Lazy<PrintManager> _lazyInstance = new Lazy<PrintManager>(() => new PrintManager());

        private PrinterObject _curPrinterObject;
        public static PrintManager Instance
        {
            get
            {
                return _lazyInstance.Value;
            }
        }

        /// <summary>
        /// Copied onto every printer object made by CreatePrinter.
        /// </summary>
        public bool IsPracticeMode { get; set; }
        /// <summary>
        /// Applied only to the printer made for OpenCashBox.
        /// </summary>
        public bool IsHomeOpenCashBox { get; set; }

        private PrintManager()
        {
            Init();

        }

        /// <summary>
        /// Number of copies PrintCore prints for 付款单 tickets; a value of 0 or less gives one copy,
        /// and other ticket types always print once.
        /// </summary>
        public int printCount = 1;

        /// <summary>
        /// 当前小票打印机
        /// </summary>
        public PrinterObject CurPrinterObject
        {
            get { return _curPrinterObject; }

            // A non-null printer gets a new EscPosCommand on every assignment, replacing any it
            // had; assigning null clears the current printer.
            set
            {
                if (value != null)
                {
                    value.EscPosCommand = new EscPosCommand();
                }
                _curPrinterObject = value;
            }
        }

        /// <summary>
        /// 当前厨房打印机
        /// </summary>
        public PrinterObject KitchenPrinterObject { get; set; }

        public TicketBase TicketTemplate { get; set; }

        private void Init()
        {
            _queue = new BlockingCollection<Action>();
            // IsBackground lets the process exit while this thread is blocked in Take.
            _worker = new Thread(DoWork) { Name = "PrintWorker", IsBackground = true };
            _worker.Start();
        }

        /// <summary>
        /// 工作者线程
        /// </summary>
        private void DoWork()
        {
            // Runs for the life of the process: Take blocks until an action arrives, and nothing
            // calls CompleteAdding, so the loop never ends.
            while (true)
            {
                try
                {
                    var action = _queue.Take();
                    // An exception from the action goes to the catch below, and the loop then
                    // takes the next action.
                    action?.Invoke();

                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"完成了一项打印任务，当前队列大小：{_queue.Count}");
                    }
                }
                catch (Exception e)
                {
                    //如果出错了，该任务仍认为其已执行且没有成功
                    ExceptionHandler.Handle(e, "执行打印队列出错");
                }
            }
        }

        /// <summary>
        /// A null action is logged as a warning and dropped; anything else is added without a size
        /// limit.
        /// </summary>
        private void QueuePrintTask(Action action)
        {
            if (action == null)
            {
                _logger.Warn("添加打印任务异常，任务action为空");
                return;
            }

            _queue.Add(action);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"添加了一项打印任务");
            }
        }


        /// <summary>
        /// 打印（正走线程）
        /// </summary>
        /// <param name="ticket">打印对象</param>
        /// <returns>成功则返回 Tuple[true], 错误返回 Tuple[false, msg]</returns>
        public Tuple<bool, string> DoPrint(TicketBase ticket, bool isAsync = true)
        {
            //如果是付款单，不检测是否勾选这个
            if (ticket.TicketType == PrintTicketEnum.付款单)
            {
                // 付款单 tickets skip CheckPrintable, so they print even when their type is unchecked
                // or PrintTickets is null; a missing printer still makes PrintInternal return
                // (false, "").
                return PrintReceipt(ticket, isAsync);
            }

            var checkHaveSelect = CheckPrintable(CurPrinterObject, ticket);
            if (checkHaveSelect.Item1)
                return PrintReceipt(ticket, isAsync);

            return checkHaveSelect;
        }

        /// <summary>
        /// PrintInternal is called with isAsync left at true, so kitchen tickets are always queued
        /// and a passed check returns (true, "") before anything prints.
        /// </summary>
        public Tuple<bool, string> PrintToKitchen(TicketBase ticket)
        {
            var checkHaveSelect = CheckPrintable(KitchenPrinterObject, ticket, true);
            if (checkHaveSelect.Item1)
            {
                //厨打做异步操作
                checkHaveSelect = PrintInternal(KitchenPrinterObject, ticket);
                return checkHaveSelect;
            }
            return checkHaveSelect;
        }


        /// <summary>
        /// Checks run in order. A missing printer fails, with an empty message for 付款单. Types in
        /// the 补打 to 集合付款 range pass. Any other type passes only if PrintTickets holds true for it.
        /// </summary>
        private Tuple<bool, string> CheckPrintable(PrinterObject printObject, TicketBase ticket, bool kitchen = false)
        {
            //检查是否选择了打印机
            if (printObject == null)
            {
                if (ticket.TicketType == PrintTicketEnum.付款单)
                {
                    return Tuple.Create(false, "");
                }

                string t = "未配置收银小票打印机";
                if (kitchen)
                {
                    t = "未配置厨打小票打印机";
                }

                return Tuple.Create(false, t);
            }

            //如果是这四种直接打，不检测是否勾选这个
            if (ticket.TicketType >= PrintTicketEnum.补打 && ticket.TicketType <= PrintTicketEnum.集合付款)
            {
                return Tuple.Create(true, "");
            }

            //检查是否有选中需要打印的类型
            if (PrintTickets == null || !PrintTickets.ContainsKey(ticket.TicketType) || !PrintTickets[ticket.TicketType])
            {
                var msg = "未选择收银小票类型，请在设置中勾选";
                if (kitchen) msg = "未选择厨打小票类型，请在设置中勾选";
                _logger.Debug(msg);
                return Tuple.Create(false, msg);
            }
            return Tuple.Create(true, "");
        }

        /// <summary>
        /// Reads PrintTickets directly. It throws NullReferenceException before SetPrintTicket has
        /// run and KeyNotFoundException for a type with no entry.
        /// </summary>
        public bool CanPrint(TicketBase ticket)
        {
            return PrintTickets[ticket.TicketType];
        }

        private Tuple<bool, string> PrintReceipt(TicketBase ticket, bool isAsync = true)
        {
            return PrintInternal(CurPrinterObject, ticket, isAsync);
        }

        /// <summary>
        /// When isAsync is true, the initial (true, "") is returned at once; the lambda assigns
        /// result later on the worker, and the caller never sees that value. When isAsync is false,
        /// PrintCore runs on the calling thread and may overlap a queued job.
        /// </summary>
        private Tuple<bool, string> PrintInternal(PrinterObject printerObject, TicketBase ticket, bool isAsync = true)
        {
            Tuple<bool, string> result = Tuple.Create(true, "");

            // A missing printer or PrintMethodName returns (false, "") without queueing anything.
            if (printerObject == null || string.IsNullOrEmpty(printerObject.PrintMethodName))
            {
                _logger.Debug($"未设置打印机");
                return Tuple.Create(false, "");
            }

            if (isAsync)
            {   //异步打印  没有返回结果
                QueuePrintTask(() =>
                {
                    result = PrintCore(printerObject, ticket);
                });
            }
            else
            {
                result = PrintCore(printerObject, ticket);
            }

            return result;
        }

        private Tuple<bool, string> PrintCore(PrinterObject printerObject, TicketBase ticket)
        {
            Tuple<bool, string> result = null;
            // Writes the printer's PageType onto the ticket object itself, so the caller's ticket
            // keeps it after printing.
            ticket.pageType = printerObject.PageType;
            PrintBase pb = CreatePrinter(printerObject);
            //支持单据打印多张
            var count = ticket.TicketType == PrintTicketEnum.付款单 && printCount > 0 ? printCount : 1;
            for (int i = 0; i < count; i++)
            {
                // Each copy's result overwrites the previous one, so only the last result is
                // returned; earlier failures appear only in the debug log.
                result = pb.DoPrint(ticket);
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($"第{i + 1}张单据调用DoPrint返回：status:{result.Item1}, msg:{result.Item2}");
                }
            }

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("执行打印，打印机连接方式" + printerObject.PrintMethodName + "，打印对象：" + Newtonsoft.Json.JsonConvert.SerializeObject(printerObject));
            }

            return result;
        }

        private PrintBase CreatePrinter(PrinterObject printerObject)
        {
            // The type name is the namespace plus PrintMethodName, e.g. "NetPrint" gives
            // MiveDor.Cashier.Print.NetPrint. Type.GetType with no assembly name only searches the
            // calling assembly and the core library, and returns null when nothing matches, which
            // makes CreateInstance throw. A type that is not a PrintBase gives a null pb, and the
            // next line throws.
            var pb = Activator.CreateInstance(Type.GetType("MiveDor.Cashier.Print." + printerObject.PrintMethodName)) as PrintBase;
            pb.PrinterObject = printerObject;
            pb.IsPracticeMode = IsPracticeMode;
            return pb;
        }

        /// <summary>
        /// Null until SetPrintTicket runs; CheckPrintable treats null as no type selected.
        /// </summary>
        private Dictionary<PrintTicketEnum, bool> PrintTickets
        {
            get; set;
        }

        /// <summary>
        /// 初始化打印类型
        /// </summary>
        /// <param name="valuePairs"></param>
        public void SetPrintTicket(Dictionary<PrintTicketEnum, bool> valuePairs)
        {
            // Keeps the caller's dictionary itself, so changes made later by the caller or by
            // ResetPrintTicket act on the same object.
            PrintTickets = valuePairs;
        }
        /// <summary>
        /// 重置当前打印类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void ResetPrintTicket(PrintTicketEnum key, bool value)
        {
            // Adds or overwrites the entry, and throws NullReferenceException if SetPrintTicket
            // has not run.
            PrintTickets[key] = value;
        }


        //单独打开钱箱
        public void OpenCashBox()
        {
            // These checks throw ServiceException on the calling thread; only the opening itself
            // is queued.
            if (CurPrinterObject == null)
            {
                throw new ServiceException("未配置开钱箱方式");
            }

            if (string.IsNullOrEmpty(CurPrinterObject.PrintMethodName))
            {
                throw new ServiceException("未设置小票打印机");
            }


            QueuePrintTask(() =>
            {
                // CurPrinterObject is read when the action runs, not when it is queued, so a
                // printer assigned in between is the one used.
                PrintBase pb = CreatePrinter(CurPrinterObject);
                pb.IsHomeOpenCashBox = IsHomeOpenCashBox;
                pb.OpenCashBox();

                var printTypeStr = CurPrinterObject.PortType == PortType.DRIVE ? "驱动指令" : "直接指令";
                _logger.Info($"打印机类型：{printTypeStr}，是否Window驱动：{CurPrinterObject.IsUseWindowStandardPrinting}");
            });
        }

        /// <summary>
        /// 测试打印--单据打印
        /// </summary>
        /// <param name="printerObject">测试打印的打印机对象</param>
        /// <param name="ticket">测试打印的打印单据</param>
        /// <returns></returns>
        public Tuple<bool, string> TestPrint(PrinterObject printerObject, TicketBase ticket)
        {
            try
            {
                // PrintInternal queues the job, so res only says it was accepted. Errors during
                // printing go to the worker loop's handler, not to this catch.
                var res = PrintInternal(printerObject, ticket); //测试打印异步打印
                _logger.Info($"测试打印结果：{res.Item1}--{res.Item2}");
                return res;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "测试打印出错");
                return Tuple.Create(false, "打印机测试异常:" + ExceptionHandler.GetFriendlyMessage(e));
            }
        }

        /// <summary>
        /// 克隆小票模板
        /// </summary>
        /// <returns></returns>
        public PayTicket CloneReceiptTicketTemplate()
        {
            // The as-cast gives null when TicketTemplate is not a PayTicket, and AdaptClone then
            // receives null.
            return (TicketTemplate as PayTicket).AdaptClone<PayTicket>();
        }
    }
}
