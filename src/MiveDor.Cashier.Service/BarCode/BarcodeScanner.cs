/*
 * Turns keystrokes from a keyboard-wedge barcode reader into whole barcode strings.
 * ProcessKeyInput adds one text piece per key to the queue and starts a DispatcherTimer. A scan
 * ends in one of two ways: on Enter, or when InputTimer_Tick sees no key for more than
 * inputTimeout ms while the queue holds 18 to 24 pieces. CompleteInput joins the queue, raises
 * BarcodeScanned and then clears the queue, so keyQueue is the state all three share. After
 * disposal, input throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Prism.Events;
using NLog;

namespace MiveDor.Cashier.Service.BarCode
{
    public class BarcodeScanner : IDisposable
    {
        public event Action<string> BarcodeScanned;

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        private Queue<string> keyQueue = new Queue<string>();
        /// <summary>
        /// Created in the constructor, so its Tick runs on that thread's Dispatcher. It keeps
        /// running between keys and is stopped only by CompleteInput or Dispose.
        /// </summary>
        private DispatcherTimer inputTimer;
        private const int inputTimeout = 90; // 超时时间阈值，单位：毫秒（理论最低20ms）
        private const int timerInterval = 30; // 定时器每次检查的时间间隔，单位：毫秒

        /// <summary>
        /// Both bounds are inclusive. They count queued key pieces, not characters.
        /// </summary>
        private const int minBarcodeLength = 18; // 最小扫码队列长度
        private const int maxBarcodeLength = 24; // 最大扫码队列长度

        private readonly IEventAggregator _eventAggregator;
        private bool disposed = false;
        private DateTime lastKeyPressTime;
        private int lastQueueCount;
        public BarcodeScanner()
        {
            inputTimer = new DispatcherTimer();
            inputTimer.Interval = TimeSpan.FromMilliseconds(timerInterval);
            inputTimer.Tick += InputTimer_Tick;
        }

        public void ProcessKeyInput(Key key)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("BarcodeScanner");
            }
            DateTime currentTime = DateTime.Now;

            //获取按键值，////判断是回车键，完成扫码
            if (key == Key.Return)
            {
                _logger.Info("按下回车键，扫码结束");
                CompleteInput();
                return;
            }

            // Digit keys such as D7 become "7". The Replace removes every capital D from the key
            // name.
            string keyText = key.ToString().Replace("D", "");
            keyQueue.Enqueue(keyText); //将扫描的每一个KeyEventArgs对象存储的按键Key枚举转换为字符

            // Only non-Enter keys update this timestamp, which the tick compares against
            // inputTimeout.
            lastKeyPressTime = currentTime;

            if (!inputTimer.IsEnabled)
            {
                inputTimer.Start();
            }

        }
        private void CompleteInput()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("BarcodeScanner");
            }
            inputTimer.Stop();
            string completeBarcode = string.Join("", keyQueue);
            _logger.Info("扫码数据：" + completeBarcode);
            //扫码枪处理方法
            BarcodeScanned?.Invoke(completeBarcode);
            // The queue is cleared only after the handlers return. An Enter with nothing queued
            // still raises the event with an empty string.
            keyQueue.Clear();
        }

        private void InputTimer_Tick(object sender, EventArgs e)
        {
            // With 30 ms ticks and a 90 ms threshold, a finished scan is detected about 90 to 120
            // ms after its last key. A queue shorter than 18 or longer than 24 waits for Enter,
            // and the timer keeps ticking.
            if ((DateTime.Now - lastKeyPressTime).TotalMilliseconds > inputTimeout && keyQueue.Count >= minBarcodeLength && keyQueue.Count <= maxBarcodeLength)
            {
                //判断队列长度在90毫秒内没有增加，且长度符合范围，则认为输入完成，扫码结束
                _logger.Info("队列长度在90毫秒内没有增加，长度符合18-24位，则认为输入完成，扫码结束");
                CompleteInput();
            }
            else
            {
                lastQueueCount = keyQueue.Count;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path stops the timer, detaches Tick and drops the queue. The finalizer
        /// path just marks the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // 释放托管资源
                if (inputTimer != null)
                {
                    inputTimer.Stop();
                    inputTimer.Tick -= InputTimer_Tick;
                    inputTimer = null;
                }

                if (keyQueue != null)
                {
                    keyQueue.Clear();
                    keyQueue = null;
                }
            }

            disposed = true;
        }

        ~BarcodeScanner()
        {
            Dispose(false);
        }
    }
}
