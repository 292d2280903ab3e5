/*
 * Makes 64-bit ids from the current UTC millisecond, a worker number and a per-millisecond
 * counter, all under one lock so concurrent calls never share a timestamp and sequence pair.
 * Instance is a lazily created worker 1; other workers come from the public constructor.
 */
using System;

namespace MiveDor.Cashier.Common.Share
{
    /// <summary>
    /// 雪花算法id生成器：41位毫秒时间戳 + 10位机器号 + 12位序列号
    /// </summary>
    public class IdWorker
    {
        /// <summary>
        /// Subtracted from each timestamp before shifting, so ids grow from this millisecond
        /// offset.
        /// </summary>
        private const long Twepoch = 1288834974657L;
        private const int WorkerIdBits = 10;
        private const int SequenceBits = 12;
        /// <summary>
        /// -1L &lt;&lt; 10 leaves the low ten bits clear and XOR with -1 sets just those, giving
        /// 1023; SequenceMask works the same way and gives 4095.
        /// </summary>
        private const long MaxWorkerId = -1L ^ (-1L << WorkerIdBits);
        private const long SequenceMask = -1L ^ (-1L << SequenceBits);
        private const int WorkerIdShift = SequenceBits;
        private const int TimestampLeftShift = SequenceBits + WorkerIdBits;

        private static readonly Lazy<IdWorker> _instance = new Lazy<IdWorker>(() => new IdWorker(1));

        private readonly object _lock = new object();
        private readonly long _workerId;
        private long _sequence;
        private long _lastTimestamp = -1L;

        /// <summary>
        /// 单例
        /// </summary>
        public static IdWorker Instance => _instance.Value;

        public IdWorker(long workerId)
        {
            if (workerId > MaxWorkerId || workerId < 0)
            {
                throw new ArgumentException($"worker Id must be between 0 and {MaxWorkerId}");
            }
            _workerId = workerId;
        }

        /// <summary>
        /// 生成下一个id
        /// </summary>
        public long nextId()
        {
            lock (_lock)
            {
                var timestamp = TimeGen();
                // 时钟回拨时等待追上上次的时间
                while (timestamp < _lastTimestamp)
                {
                    timestamp = TimeGen();
                }

                if (_lastTimestamp == timestamp)
                {
                    // Within one millisecond the counter runs 0 to 4095; the 4096th call masks to
                    // 0 and waits for the next millisecond, keeping ids unique.
                    _sequence = (_sequence + 1) & SequenceMask;
                    if (_sequence == 0)
                    {
                        timestamp = TilNextMillis(_lastTimestamp);
                    }
                }
                else
                {
                    _sequence = 0L;
                }

                _lastTimestamp = timestamp;
                // Example: timestamp minus Twepoch 1000, worker 1, sequence 5 gives 1000<<22 |
                // 1<<12 | 5 = 4194308101.
                return ((timestamp - Twepoch) << TimestampLeftShift) | (_workerId << WorkerIdShift) | _sequence;
            }
        }

        private static long TilNextMillis(long lastTimestamp)
        {
            var timestamp = TimeGen();
            while (timestamp <= lastTimestamp)
            {
                timestamp = TimeGen();
            }
            return timestamp;
        }

        private static long TimeGen()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
