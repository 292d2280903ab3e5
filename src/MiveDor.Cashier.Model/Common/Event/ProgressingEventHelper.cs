namespace MiveDor.Cashier.Model.Common.Event
{
    /// <summary>
    /// 一般进度事件帮助类
    /// </summary>
    public static class ProgressingEventHelper
    {
        /// <summary>
        /// 最大进度值
        /// </summary>
        public const int MaxProgressValue = 100;

        /// <summary>
        /// 通知当前状态
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="state">当前状态</param>
        public static void NotifyState(ProgressingEventHandler handler, string state)
        {
            // A null handler is skipped, so notifying with no subscriber is a no-op.
            handler?.Invoke(ProgressingEventArgs.OnlyState(state));
        }

        /// <summary>
        /// 通知状态和进度
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="state">当前状态</param>
        /// <param name="progress">进度</param>
        /// <param name="isCompletedSuccess">完成是否成功</param>
        public static void NotifyStateAndProgresss(ProgressingEventHandler handler, string state, int progress, bool isCompletedSuccess = false)
        {
            // The progress is passed through without clamping, so a value over 100 or a negative
            // one reaches the listener as is.
            handler?.Invoke(new ProgressingEventArgs { State = state, ProgressValue = progress, IsCompletedSuccess = isCompletedSuccess });
        }
    }
}
