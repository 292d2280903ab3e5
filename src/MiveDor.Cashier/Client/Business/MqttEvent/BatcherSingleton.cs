/*
 * Holds one shared DebounceBatcher per item type T for the whole process: Configure builds it once
 * under a lock, and Instance hands out that same object, so every caller feeds one queue and one
 * timer.
 */
using System;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Client.Business.MqttEvent
{
    // !!! “全局单例” ——进程内只会存在一个实例
    public static class BatcherSingleton<T>
    {
        // 全局单例：若已初始化就直接返回，线程安全
        // 整个程序生命周期中 只会有一份 _instance 实例，这样就能保证：
        // 这个批次发送器全局唯一，所有逻辑用同一个队列
        private static DebounceBatcher<T> _instance;
        private static readonly object _locker = new object();

        // 当我需要初始化时调用
        public static void Configure(int maxCount,
                              TimeSpan delay,
                              Func<System.Collections.Generic.List<T>, Task> excute)
        {
            // The null check runs before the lock, so a null callback throws even when the batcher
            // already exists.
            if (excute == null)
            {
                throw new ArgumentNullException("excute");
            }

            lock (_locker)
            {
                // 若已经初始化构造过一次  就不能再次初始化了
                if (_instance != null) { return; }

                // 构造批处理对象 赋值给静态单例
                _instance = new DebounceBatcher<T>(maxCount, delay, excute);
            }
        }

        public static DebounceBatcher<T> Instance
        {
            get
            {
                lock (_locker)
                {
                    // Instance throws until Configure has run, so Configure must be called before
                    // anything is enqueued through this class.
                    if (_instance == null)
                    {
                        throw new InvalidOperationException("诶哟~在没有调用Configure之前就尝试访问Instance，这样不是很好哦~");
                    }
                    return _instance;
                }
            }
        }
    }
}
