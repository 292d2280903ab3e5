/*
 * Runs one payment at a time. A global in-progress flag blocks overlapping calls, a strategy
 * picked by the parameter type sends the request, and the raw JSON reply is sorted into final or
 * still pending. A pending outcome starts a polling loop that queries again with the same terminal
 * trace and time. The loop ends when a final answer arrives, when the token is cancelled, or when
 * fifteen queries have gone by. Results are reported through the public events, with sound prompts
 * for failure and for repeated paying replies, and exceptions thrown after the flag is set go to
 * ExceptionHandler rather than back to the caller.
 */
using NLog;
using Prism.Events;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Sound;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Interface.Strategy;
using MiveDor.Cashier.Service.MiveDorPay.Strategy;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.MiveDorPay
{
    /// <summary>
    /// The current query and both counters are instance state shared between the first request and
    /// the poll loop, so an instance handles one payment at a time.
    /// </summary>
    public class PaymentService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Polling stops after this many queries, and reaching the limit raises TimeOutEvent
        /// instead of a failure.
        /// </summary>
        private const int MaxRetries = 15;     // 轮询的最大重试次数

        //该属性是为了记录 固定时间段内 订单信息不存在异常返回的次数
        private int _orderNoExistCount;
        /// <summary>
        /// The third counted order-not-found reply resets the count and is treated as a failure,
        /// while earlier ones keep polling. The count is set to zero only in the constructor and at
        /// that point, so it carries over between payments on the same instance.
        /// </summary>
        private const int MaxOrderNoExistCount = 3;

        /// <summary>
        /// Reset at the start of each payment. InPayment plays the paying prompt on every third
        /// paying or unknown reply: counts 1 and 2 stay silent, and 3 plays the prompt and goes
        /// back to 0.
        /// </summary>
        private int _payingCount;
        private const int MaxPayingPlay = 3;

        /// <summary>
        /// Matched with Contains against ReturnMsg, so any message that embeds this text counts as
        /// order-not-found, whether the return code or the result code signalled the failure.
        /// </summary>
        private const string OrderNoExistMsg = "订单信息不存在";



        private readonly IMiveDorPayService _miveDorPayService;

        /// <summary>
        /// Built once per payment from the trace, time, url and fee. The poll loop sends this same
        /// object, and out_trade_no is added to it when a result code of "03" arrives.
        /// </summary>
        private RequestQueryPay _currentRequestQueryPay;

        // 定义事件
        public event Action InPaymentEvent;  // 支付中事件
        public event Action<ResponsePay> SuccessEvent;  // 成功事件
        public event Action<ResponsePay> PayFailEvent;  // 失败事件
        public event Action TimeOutEvent;  // 超时事件
        public event Action UnAnswerEvent;  // 未知事件

        /// <summary>
        /// Exposes the query of the most recent payment, which keeps its values after that payment
        /// ends.
        /// </summary>
        public RequestQueryPay CurrentRequestObj => _currentRequestQueryPay;

        private readonly IEventAggregator _eventAggregator;

        public PaymentService(IMiveDorPayService miveDorPayService,
            IEventAggregator eventAggregator)
        {
            _miveDorPayService = miveDorPayService;
            _eventAggregator = eventAggregator;
            _orderNoExistCount = 0;
        }






        /// <summary>
        /// 处理支付，包括支付请求及结果轮询
        /// 1. 统一订单号和时间戳的处理。
        /// 2. 统一对 PaySuccess、PayFailed、PayUnknown 等返回结果进行处理。
        /// 3. 推迟轮询的开始时间，避免重复轮询
        /// </summary>
        public async Task ProcessPaymentAsync(PayParameters payParameters, CancellationToken cancellationToken,Action PrePay =null)
        {


            // This check sits before PrePay and outside the try, so a rejected call throws this
            // ServiceException to the caller and leaves the flag of the running payment untouched.
            if (PayConfig.IsPayInProgress)
            {
                throw new ServiceException("正在支付中,请稍后再试");
            }
            // PrePay runs before the flag is set, so if it throws, the payment never starts and
            // the flag stays unchanged.
            if(PrePay!=null)
            PrePay();

            // The flag is set only after these checks, and the finally below clears it on every
            // path that enters the try.
            _payingCount = 0;
            PayConfig.IsPayInProgress = true;

            try
            {
                // A blank trace or time is generated here and written back into payParameters, so
                // the strategy request and every later query share the same values.
                if (string.IsNullOrWhiteSpace(payParameters.terminal_trace))
                {
                    payParameters.terminal_trace = OrderNoUtil.GetTerminalTrace();
                }

                if (string.IsNullOrWhiteSpace(payParameters.terminal_time))
                {
                    payParameters.terminal_time = DateTime.Now.FormatyyyyMMddHHmmss();
                }


                _currentRequestQueryPay = new RequestQueryPay()
                {
                    terminal_trace = payParameters.terminal_trace,
                    terminal_time = payParameters.terminal_time,
                    Url = payParameters.url,
                    total_fee = payParameters.total_fee
                };
 

                // 检查网络状态
                if (!GlobalData.Instance.IsOnline)
                {
                    // Because this is inside the try, the rejection goes to ExceptionHandler
                    // instead of the caller, and the finally resets the flag.
                    throw new ServiceException("离线模式不允许发起支付");
                }

                // An unsupported parameter type throws here, and the catch below handles it as
                // well.
                IPaymentStrategy paymentStrategy = GetPaymentStrategy(payParameters);


                // 记录开始时间
                DateTime startTime = DateTime.Now;

                // Returns the raw reply text, and all parsing happens in HandlePaymentResultAsync.
                var result = await paymentStrategy.ProcessPaymentAsync(payParameters);


                // su true means the result is not final and polling must follow (empty reply,
                // unreadable reply, order not found yet, paying, or an unknown result code).
                var (su, state) = await HandlePaymentResultAsync(result, paymentStrategy, cancellationToken);
                // When su is false, a final event has already been raised, so the method just
                // finishes.
                if (su)
                {
                    if (state == PayResult.Paying)
                    {
                        // A paying reply after 300 ms gives a span under 1000, so the poll loop
                        // starts 800 ms later. A reply after 1200 ms goes straight to polling.
                        TimeSpan span = DateTime.Now - startTime;
                        //实际耗时小于1000ms，则延迟800ms（人机交互技术）,不然连续的音乐提示播报会导致不能异步播报
                        if (span.TotalMilliseconds < 1000)
                        {
                            await Task.Delay(800);
                        }
                    }
                    // 如果后续查询者需要轮询，则开启轮询
                    await PollPaymentStatusAsync(paymentStrategy, cancellationToken);

                }
            }
            catch (Exception ex)
            {
                // Exceptions from the request, from strategy selection or from a cancelled wait in
                // polling end here and are not rethrown.
                ExceptionHandler.Handle(ex, "条码支付异常");
            }
            finally
            {
                PayConfig.IsPayInProgress = false;
            }



        }


        /// <summary>
        /// 统一处理查询返回结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="paymentStrategy"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private Task<Tuple<bool, PayResult>> HandlePaymentResultAsync(
            string result,
            IPaymentStrategy paymentStrategy,
            CancellationToken cancellationToken)
        {
            // Null or empty text counts as no answer: UnAnswerEvent fires and the caller keeps
            // polling.
            if (string.IsNullOrEmpty(result))
            {
                _logger.Info($"返回结果为空，进入轮询");
              
                UnAnswer();
                return Task.FromResult(new Tuple<bool, PayResult>(true, PayResult.Empty)); // 进入轮询
            }


            ResponsePay response = null;
            try
            {
                // A parse error is logged and swallowed. Both a parse error and a JSON null leave
                // response null, and that is handled like no answer.
                response = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponsePay>(result);
            }
            catch (Exception e)
            {
                _logger.Error(e, "支付请求响应数据反序列化ResponsePay失败");
            }

            if (response == null)
            {
                UnAnswer();
                return Task.FromResult(new Tuple<bool, PayResult>(true, PayResult.DesializationFailed)); // 进入轮询
            }

            //返回码
            if (response.ReturnCode != "01")
            {
                // Any return code other than "01", including null, is a failure unless the message
                // holds the order-not-found text, in which case the reply may still be retried.
                if (!string.IsNullOrEmpty(response.ReturnMsg) && response.ReturnMsg.Contains(OrderNoExistMsg))
                {
                    return OrderNotExists(response);
                }

                PayFail(response);
                return Task.FromResult(new Tuple<bool, PayResult>(false, PayResult.Final));
            }

            // The result code is read only when the return code is "01". Final results stop
            // polling, while Paying and Unknown keep it going.
            switch (response.ResultCode)
            {
                // 支付成功
                case "01":
                    Success(response);
                    return Task.FromResult(new Tuple<bool, PayResult>(false, PayResult.Final));

                // 返回支付异常
                case "02":

                    if (!string.IsNullOrEmpty(response.ReturnMsg) && response.ReturnMsg.Contains(OrderNoExistMsg))
                    {
                        return OrderNotExists(response);
                    }

                    PayFail(response);
                    return Task.FromResult(new Tuple<bool, PayResult>(false, PayResult.Final));


                // 支付存在不确定性，需要通过轮询来判断结果
                case "03":
                    // A paying reply raises InPaymentEvent and also counts toward the spoken
                    // prompt.
                    InPayment();

                    // Later queries carry the out_trade_no the server assigned, and each poll
                    // reply with "03" overwrites it with the newest value.
                    _currentRequestQueryPay.out_trade_no = response.out_trade_no;
                    return Task.FromResult(new Tuple<bool, PayResult>(true, PayResult.Paying));

                default:
                    InPayment();
                    // Unrecognized result codes are uncertain: tagged Unknown, shown as paying and
                    // polled again.
                    return Task.FromResult(new Tuple<bool, PayResult>(true, PayResult.Unknown));
            }
        }


        private async Task<Tuple<bool, PayResult>> OrderNotExists(ResponsePay obj)
        {
            // The first and second order-not-found replies give counts 1 and 2 and return (true,
            // Empty), so polling continues. The third reaches 3, resets the count to 0 and fails
            // the payment.
            _orderNoExistCount++;

            if (_orderNoExistCount >= MaxOrderNoExistCount)
            {
                _orderNoExistCount = 0;
                _logger.Info($"订单信息不存在次数超过最大重试次数，按照正常的失败逻辑处理");
                PayFail(obj);

                return  new Tuple<bool, PayResult>(false, PayResult.Final);
            }

            _logger.Warn($"订单信息不存在第{_orderNoExistCount}次，开始轮询...");
            return new Tuple<bool, PayResult>(true, PayResult.Empty);

        }


        //策略工厂
        private IPaymentStrategy GetPaymentStrategy(PayParameters paymentParameters)
        {
            // The runtime type is checked in this order. A new strategy is created for each
            // payment, and strategies share only the injected pay service.
            if (paymentParameters is SancPayParameters)
            {

                return new SancPayStrategy(_miveDorPayService);
            }
            else if (paymentParameters is InstallmentPayParameters)
            {

                return new InstallmentPayStrategy(_miveDorPayService);
            }
            else if (paymentParameters is FacePayParameters)
            {

                return new FacePayStrategy(_miveDorPayService);
            }
            throw new ServiceException("不支持的支付方式");
        }

        private async Task PollPaymentStatusAsync(IPaymentStrategy paymentStrategy, CancellationToken cancellationToken)
        {
            // Each pass waits, queries with the shared request object and then sorts the reply
            // with the same handler as the first request, so events and counters behave the same
            // while polling.
            for (int i = 0; i < MaxRetries; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.Info("轮询已取消");
                    return;
                }

                _logger.Info($"轮询第 {i + 1} 次...");
                // The wait length depends on the attempt number, from 1 to 15. Cancellation during
                // the wait makes Task.Delay throw instead of reaching the check below, and the
                // catch in ProcessPaymentAsync receives that exception.
                await Task.Delay(PollingInterval.GetPollValue(i + 1), cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.Info("轮询已取消");
                    return;
                }
                var pollResult = await paymentStrategy.QueryPaymentStatusAsync(_currentRequestQueryPay);

                var (too, state) = await HandlePaymentResultAsync(pollResult, paymentStrategy, cancellationToken);
                // A final result ends polling without raising TimeOutEvent.
                if (!too)
                {
                    return;
                }
            }



            //如果最大轮询次数已经到达，则直接当做超时事件,不再执行反查逻辑
            TimeOut();

        }



        private void UnAnswer()
        {
            UnAnswerEvent?.Invoke();

        }


        private void TimeOut()
        {
            TimeOutEvent?.Invoke();

        }
        private void PayFail(ResponsePay responsePay)
        {

            // The failure event fires first. The sound is then queued on the thread pool without
            // being awaited, so PayFail returns before playback finishes.
            PayFailEvent?.Invoke(responsePay);

            // 提示音
            Task.Run(async () =>
            {
                await SoundUtil.Play("支付失败", -1).ConfigureAwait(false);
            });

        }
        private void InPayment()
        {
            _payingCount++;
            InPaymentEvent?.Invoke();
            if (_payingCount >= MaxPayingPlay)
            {
                _payingCount = 0; // 重置计数器

                // 提示音
                Task.Run(async () =>
                {
                    await SoundUtil.Play("顾客支付中", -1).ConfigureAwait(false); // 播报“顾客支付中”
                });
            }
        }

        private void Success(ResponsePay responsePay)
        {

            // Success plays no sound here, unlike failure and repeated paying replies.
            SuccessEvent?.Invoke(responsePay);
        }






    }




}
