/*
 * Forces garbage collection: BigDataGC also compacts the large object heap once and collects again
 * after finalizers, while ManualGC does one collection and waits for finalizers.
 */
using System;
using System.Runtime;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 主动回收内存
    /// </summary>
    public static class GCUtil
    {
        /// <summary>
        /// 换掉大批数据(如整页商品列表)之后回收：连大对象堆一起压缩一次
        /// </summary>
        public static void BigDataGC()
        {
            // CompactOnce applies to the next blocking full collection and then resets itself.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// 关闭页面等时机的普通回收
        /// </summary>
        public static void ManualGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
