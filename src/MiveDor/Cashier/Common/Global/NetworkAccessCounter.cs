/*
 * Watches recent HTTP calls for signs of a weak network. MiveDorHttpClient.SendAsync reports every
 * call through AddRecord, and records from the last 20 minutes are kept under a shared lock. After
 * each add, CheckNet looks for clusters of failures in four nested time windows. When one window
 * trips, the single subscribed handler receives the offending records and the history is cleared,
 * so the same failures don't fire twice.
 */
using MiveDor.Cashier.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Common.Global
{
    public class NetworkAccessCounter
    {
        public static NetworkAccessCounter Instance => _instance;
        private static readonly NetworkAccessCounter _instance = new NetworkAccessCounter();
        private List<HttpRequestInfo> _list = new List<HttpRequestInfo>();
        /// <summary>
        /// Calls that take longer than this many milliseconds count as failures even when they
        /// succeeded.
        /// </summary>
        private readonly int WeakNetMs = 5000;
        private NetworkAccessCounter()
        {
        }
        /// <summary>
        ///  set触发方法
        /// </summary>
        private Action<List<HttpRequestInfo>> OnWeakNetworkCallBack { get; set; }
        /// <summary>
        /// lock
        /// </summary>
        static object lockObject = new object();
        public void AddRecord(HttpRequestInfo item)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return;
            }
            // The match runs against the whole URL and ignores case, so any URL containing either
            // word is never counted.
            if (item.Domain.ToLower().Contains("incremental")
                || item.Domain.ToLower().Contains("download") )
            {
                return;
            }
            lock (lockObject)
            {
                _list.Add(item);
                // Pruning on every add keeps the list to calls started within the last 20 minutes.
                _list.RemoveAll(x => (DateTime.Now - x.StartTime).TotalMinutes > 20);
                CheckNet();
            }
        }

        public void Subscribe(Action<List<HttpRequestInfo>> handler)
        {
            // Replaces any earlier handler; only one subscriber is kept.
            OnWeakNetworkCallBack = handler;
        }
        public void ReMonitor()
        {
            lock (lockObject)
            {
                _list = new List<HttpRequestInfo>();
            }
        }
        private void CheckNet()
        {
            var Now = DateTime.Now;
            // 1分钟内2次请求异常
            var items1 = _list.Where(x => (Now - x.StartTime).TotalSeconds < 60
                            && (x.AccessErr || x.TotalMs > WeakNetMs));
            // 3分钟内3次请求异常
            var items2 = _list.Where(x => (Now - x.StartTime).TotalSeconds < 180
                            && (x.AccessErr || x.TotalMs > WeakNetMs));
            // 5分钟内4次请求异常
            var items3 = _list.Where(x => (Now - x.StartTime).TotalSeconds < 300
                            && (x.AccessErr || x.TotalMs > WeakNetMs));
            // 10分钟内8次请求异常
            var items4 = _list.Where(x => (Now - x.StartTime).TotalSeconds < 600
                            && (x.AccessErr || x.TotalMs > WeakNetMs));
            // Windows are tried shortest first, and only the first that trips fires. For example,
            // two failures 30 seconds apart trigger the 60-second rule with those two records.
            if (items1.Count() >= 2)
            {
                OnWeakNetworkCallBack?.Invoke(items1.ToList());
                // Runs while lockObject is held; C# lock is reentrant on the same thread, so this
                // does not deadlock.
                ReMonitor();
            }
            else if (items2.Count() >= 3)
            {
                OnWeakNetworkCallBack?.Invoke(items2.ToList());
                ReMonitor();
            }
            else if (items3.Count() >= 4)
            {
                OnWeakNetworkCallBack?.Invoke(items3.ToList());
                ReMonitor();
            }
            else if (items4.Count() >= 8)
            {
                OnWeakNetworkCallBack?.Invoke(items4.ToList());
                ReMonitor();
            }
        }
    }
}
