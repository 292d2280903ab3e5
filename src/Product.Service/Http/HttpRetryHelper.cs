/*
 * Runs an async operation again and again until it succeeds, throws a non-retryable exception or
 * reaches the attempt limit, logging each outcome and each attempt's duration.
 */
using Product.Core.Interfaces;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Http.Excep;
using NLog;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Product.Service.Http
{
    public class HttpRetryHelper
    {
        private readonly ILogger _logger;
        private readonly RetryPolicyConfig _defaultConfig;

        public HttpRetryHelper(ILogger logger)
        {
            _logger = logger;
            // Policy used when callers pass no config: three attempts with a fixed 50 ms delay.
            _defaultConfig = new RetryPolicyConfig
            {
                InitialDelayMs = 50,
                MaxAttempts = 3,
                UseExponentialBackoff = false
            };
        }

        public async Task<T> ExecuteWithRetryAsync<T>(string operationName,
            Func<Task<T>> operation,
             RetryPolicyConfig customConfig = null)
        {
            var config = customConfig ?? _defaultConfig;
            int attempt = 0;

            while (true)
            {
                attempt++;
                var sw = Stopwatch.StartNew();
                // Computed before the call, so with MaxAttempts 3 the third failure skips the
                // retry filter and reaches the final catch; a MaxAttempts of 0 or less still runs
                // the operation once.
                bool isLastAttempt = attempt >= config.MaxAttempts;

                try
                {
                    var result = await operation();
                    _logger.Info($"[{operationName}] 成功 (尝试 {attempt} 次)");
                    return result;
                }
                catch (Exception ex) when (!isLastAttempt && IsRetryable(ex))
                {
                    // Fixed mode with 100 ms waits 100 ms after every failed attempt; exponential
                    // mode would wait 100 ms, then 200 ms.
                    var delay = CalculateDelay(config, attempt);
                    _logger.Info($"[{operationName}] 第 {attempt} 次失败: {ex.Message}. {delay.TotalMilliseconds}ms 后重试");
                    await Task.Delay(delay);
                    continue; // 继续下一次循环
                }
                catch (Exception ex)
                {
                    // The original exception is rethrown unchanged; NotFound is logged at Info,
                    // anything else at Error with the exception attached.
                    if (ex is NotFoundException)
                    {
                        _logger.Info($"[{operationName}] 最终失败 (共 {attempt} 次尝试),原因：{ex.Message}");
                    }
                    else
                    {
                        _logger.Error(ex, $"[{operationName}] 最终失败 (共 {attempt} 次尝试)");
                    }

                    throw;
                }
                finally
                {
                    // Runs for every attempt, including before the continue, so the time of each
                    // try is logged.
                    sw.Stop();
                    _logger.Debug($"[{operationName}] 第 {attempt} 次尝试耗时 {sw.ElapsedMilliseconds}ms");
                }
            }
        }



        /// <summary>
        /// Only HTTP request failures, task cancellations and timeouts are retried;
        /// NotFoundException and every other exception end the loop at once.
        /// </summary>
        private bool IsRetryable(Exception ex)
        {
            // 优先排除NotFoundException
            if (ex is NotFoundException)
                return false;

            // 基础重试判断逻辑
            return ex is HttpRequestException
                || ex is TaskCanceledException
                || ex is TimeoutException;
           
        }

        /// <summary>
        /// Fixed mode always returns InitialDelayMs; exponential mode doubles it per attempt, e.g.
        /// 50 ms gives 50, 100, 200 ms after attempts 1, 2, 3.
        /// </summary>
        private static TimeSpan CalculateDelay(RetryPolicyConfig config, int attempt)
        {
            if (!config.UseExponentialBackoff)
                return TimeSpan.FromMilliseconds(config.InitialDelayMs);

            // 指数退避计算
            return TimeSpan.FromMilliseconds(
                config.InitialDelayMs * Math.Pow(2, attempt - 1));
        }
    }

    public class RetryPolicyConfig
    {
        public int MaxAttempts { get; set; }
        public int InitialDelayMs { get; set; }
        public bool UseExponentialBackoff { get; set; }
    }
}
