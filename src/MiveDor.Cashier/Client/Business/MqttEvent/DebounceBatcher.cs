/*
 * Merges requests that arrive close together into one list for a send callback. Enqueue only adds
 * to a blocking queue. A background loop takes each request and, under one lock, starts a one-shot
 * timer on the first request of a round and appends that request's content and ids. The round is
 * sent when the timer fires or when its distinct id count reaches the threshold. The send runs on
 * the thread pool, and a failing callback is logged, not rethrown.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Client.Business.MqttEvent
{
    //短时间多次订单取消，触发打印，把请求做合并处理的模型


    // DebounceBatcher 的目的？
    // 在上游，短时间内会出现 很多次 Enqueue。每次塞进来的 request.Items 可能只是「某一单里的一个 item」（或者你拼成了一个小包）。
    // DebounceBatcher 把这些「散乱的小事」再收集到自己手里一段时间，然后一次性交给下游的 sendAsync。
    // 换句话说：合并多次零散请求 → 变成一次性的批量处理。

    // 控制发送的节奏
    // 如果没有节流器：
    // 来 100 个请求，每来一个就立刻发一次 MQTT → 100 次发送，很浪费。
    //有了节流器：
    //一轮的第一个请求到来后开始计时，计时结束前收到的请求都并入这一轮。
    //计时结束或者累计订单数达到阈值，就把这一轮收到的所有 items 统一发出去。

    // 对调用方来说：我只管 Enqueue，不用管内部的批量 / Task / 线程。
    // 到了发送的时机，DebounceBatcher 自己去调 sendAsync(batch)。

    // 所以 DebounceBatcher 是这样的关系：上游是打印/拦截，下游是 MQTT 发送，中间它是“节流 + 批量 + 回调”的封装

    // 它的不足之处或者说该方案的弊端是什么呢?
    // 不是严格事件驱动的，是假定“过了一段时间就认定这一轮结束”——这在等待时间很小或很大时会误判



    public sealed class DebounceBatcher<TItem>
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The queue is unbounded, so Add never blocks, and Consume is its only reader.
        /// </summary>
        private readonly BlockingCollection<BatchRequest<TItem>> _queue;
        private readonly int _maxCount;              // 合并时的最大数量阈值……如果累计订单数 >= 这个数，就立刻发送
        private readonly TimeSpan _idle;             // 一轮开始后等待多久 → 然后发送
        private readonly Func<List<TItem>, Task> _sendAsync;  // 真正干活的 async 方法

        private readonly Timer _timer;  //管理等待时间的计时器
        private readonly object _gate;  // 锁对象
        private List<TItem> _ongoingBatch;  // 构建批处理分组
        private List<long> _ongoingIdList;
        private bool _pending;

        // 先收集+再合并（统计数量->达到阈值就发送一次）+再计时(计时结束发送一次，用来合并多次请求)
        public DebounceBatcher(int maxCount, TimeSpan delay, Func<List<TItem>, Task> sendAsync)
        {
            _gate = new object(); // 创建一个对象作为锁标识，保护批次状态不被多线程同时修改
            _maxCount = maxCount;
            _idle = delay;
            _sendAsync = sendAsync;

            _queue = new BlockingCollection<BatchRequest<TItem>>();

            _ongoingBatch = new List<TItem>();
            _ongoingIdList = new List<long>();

            // 在线程池上启动队列消费，不等 Consume() 执行完就返回
            Task.Run(this.Consume);
            // 计时器先不启动，一轮开始时才启动
            _timer = new Timer(this.OnIdle, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Enqueue(BatchRequest<TItem> request)
        {
            _queue.Add(request);
        }

        //  _queue.GetConsumingEnumerable()【获取消费枚举】是个“无限循环队列”迭代器，不会自己停。
        //  _queue.Add(...) 永远只负责放，不退场
        //  只有集合 CompleteAdding() 之后，且已空，才退出Consume枚举。

        // 后台任务：不断从队列里取任务，合并
        private void Consume()
        {
            // 没有数据时一直阻塞等待新请求

            foreach (var item in _queue.GetConsumingEnumerable())
            {
                //lock(this._gate) 这个语句的意思就是：在代码块执行的这段时间，没有任何其他线程能进入这个代码块
                lock (_gate)
                {
                    // 如果当前没有在等发送：说明这是“这一轮”的第一个请求
                    // 就意味着一轮的统计开始
                    if (_pending == false)
                    {
                        _pending = true;
                        _ongoingIdList = new List<long>();
                        // The infinite period makes the timer fire once, after the idle delay,
                        // unless the threshold path stops it first.
                        _timer.Change(_idle, Timeout.InfiniteTimeSpan);
                    }

                    // 无论首单 or 合并单 先批量添加一次在累计计算
                    _ongoingBatch.Add(item.Items);
                    // Ids are counted distinctly. With a threshold of 3, ids [1,2] followed by
                    // [2,3] give a count of 3 on the second request, so the round is sent without
                    // waiting for the timer.
                    _ongoingIdList.AddRange(item.Ids);
                    // 统计了去重累计订单的id
                    int count = _ongoingIdList.Distinct().Count();

                    // 如果达到阈值，直接触发发送（不再等计时结束）
                    if (count >= _maxCount)
                    {
                        // 停止计时器
                        _timer.Change(-1, -1);
                        logger.Info($"====订单取消请求达到阈值{count}，提前立刻发送打印动作====");
                        // Running the send on the pool keeps this loop draining the queue.
                        // FlushAsync clears the pending flag, so the next request opens a new
                        // round.
                        Task.Run(() => this.FlushAsync());  //执行任务，发送打印动作，交给线程池执行
                    }
                }
            }
        }

        private void OnIdle(object ignored)
        {
            // 定时器回调：等待时间结束，发送这一轮
            Flush();

        }

        // 计时结束后发送这一轮
        private void Flush()
        {
            lock (_gate)
            {
                // If no round is open, the timer fired after the threshold path had already taken
                // the round.
                if (_pending == false)
                {
                    return;
                }

                _pending = false;
                logger.Info($"====订单取消请求等待结束，共{_ongoingIdList.Distinct().Count()}单，发送打印动作====");
                Task.Run(() => FlushAsync());
            }
        }

        private async Task FlushAsync()
        {
            // The list is copied and replaced inside the lock, but the callback is awaited outside
            // it, so new requests can build the next round while a send is running.
            List<TItem> batch;

            lock (_gate)
            {
                // 没有可发送的内容
                if (_ongoingBatch.Count == 0)
                {
                    // An empty list means another flush already took the round, as when the timer
                    // and the threshold fire close together.
                    return;
                }

                // 取出本轮订单
                batch = _ongoingBatch.ToList();

                // 清空累计订单和订单列表  以便下次重新添加
                _ongoingBatch = new List<TItem>();
                _ongoingIdList = new List<long>();

                // 结束这一轮
                _pending = false;
            }

            // 真正发送
            try
            {
                await _sendAsync(batch);
            }
            catch (Exception ex)
            {
                // A failed batch is logged and dropped; it is not requeued.
                logger.Error(ex, $"====发送打印动作失败，本批共{batch.Count}项====");
            }
        }
    }
}
