/*
 * A progress report for one downloaded data set, carrying success, record counts and batch
 * position. IsMultiBatch is true only when Batches is above 1.
 */
namespace MiveDor.Cashier.Service.DataSync.Download
{
    public class DownloadCallbackArgs
    {
        public string DataName { get; set; }

        public bool Success { get; set; }

        public int CompletedCount { get; set; }

        public int TotalCount { get; set; }

        public int BatchIndex { get; set; }

        public int Batches { get; set; }

        public bool IsMultiBatch { get => this.Batches > 1; }

        /// <summary>
        /// 当前批次总时长
        /// </summary>
        public int EllapsedMilliseconds { get; set; }
    }
}
