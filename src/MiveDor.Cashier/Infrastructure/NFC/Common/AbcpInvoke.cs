/*
 * Wraps the native ABCP library behind two entry points. Each call gets a fresh seed id and a
 * process and finish delegate pair that drop the seed before calling the user's actions. The pair
 * is stored in PendingCallbacks until the finish callback arrives, then removed. All calls share
 * one AbcpNative instance set up by SetAPIPathFile.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.Infrastructure.NFC.Common
{
    /// <summary>
    /// 蚂蚁收银台(ABCP)调用入口：封装AbcpNative，每次调用取一个新的seedId，
    /// 回调参数为(code, subCode, subMsg, result)
    /// </summary>
    public static class AbcpInvoke
    {
        private static readonly AbcpNative Native = new AbcpNative();

        private static int _seedId;

        /// <summary>
        /// 交给原生库的回调在完成回调之前一直保留引用，避免被回收后原生库再回调
        /// </summary>
        private static readonly ConcurrentDictionary<int, AbcpNative.CallbackAbcpResponse[]> PendingCallbacks =
            new ConcurrentDictionary<int, AbcpNative.CallbackAbcpResponse[]>();

        /// <summary>
        /// 指定并加载ABCP接口库
        /// </summary>
        public static void SetAPIPathFile(string dylibFile)
        {
            Native.InitAPIDylib(dylibFile);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void AbcpInit(string appId, string appVersion, string json,
            Action<int, string, string, string> process, Action<int, string, string, string> finish)
        {
            var callbacks = CreateCallbacks(process, finish, out int seedId);
            Native.BPCallInit(seedId, appId, appVersion, json, callbacks[0], callbacks[1]);
        }

        /// <summary>
        /// 启动服务，如收银台支付
        /// </summary>
        public static void AbcpStartService(string appId, string serviceCode, string json,
            Action<int, string, string, string> process, Action<int, string, string, string> finish)
        {
            var callbacks = CreateCallbacks(process, finish, out int seedId);
            Native.BPStartService(seedId, appId, serviceCode, json, callbacks[0], callbacks[1]);
        }

        private static AbcpNative.CallbackAbcpResponse[] CreateCallbacks(
            Action<int, string, string, string> process, Action<int, string, string, string> finish, out int seedId)
        {
            // Atomic increment gives each concurrent call its own seed, starting at 1.
            seedId = Interlocked.Increment(ref _seedId);
            // process and finish may be null; the null-conditional calls then do nothing.
            AbcpNative.CallbackAbcpResponse processCallback = (seed, code, subCode, subMsg, result) =>
                process?.Invoke(code, subCode, subMsg, result);
            AbcpNative.CallbackAbcpResponse finishCallback = (seed, code, subCode, subMsg, result) =>
            {
                // Removal uses the seed passed back by the native side; if finish never arrives,
                // the pair stays stored.
                PendingCallbacks.TryRemove(seed, out _);
                finish?.Invoke(code, subCode, subMsg, result);
            };
            var callbacks = new[] { processCallback, finishCallback };
            // Stored before the native call, so a finish raised during that call can already find
            // and remove it.
            PendingCallbacks[seedId] = callbacks;
            return callbacks;
        }
    }
}
