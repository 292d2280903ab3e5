/*
 * Reports progress through a ProgressingEventHandler delegate and scales every reported percentage
 * by AccumulatedWorksToTotal, so one sub-task can fill only part of an overall bar. Each notify
 * method forwards to ProgressingEventHelper, which does nothing when ProgressingHandler is null.
 */
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Model.Common.Event.Progressing
{
    public class DefaultProgressingEventHandler : IProgressingEventHandler
    {
        /// <summary>
        /// 事件实例
        /// </summary>
        public virtual ProgressingEventHandler ProgressingHandler { get; set; }

        /// <summary>
        /// 累计工作总量（进度发生变更时纳入此值的计算）
        /// </summary>
        public double AccumulatedWorksToTotal { get; set; } = 1.0;



        /// <summary>
        /// 通知状态
        /// </summary>
        /// <param name="state">状态说明</param>
        public void NotifyState(string state)
        {
            // Sends ProgressingEventArgs.OnlyState, whose progress is -1, so only the state text
            // is reported.
            ProgressingEventHelper.NotifyState(ProgressingHandler, state);
        }

        public void NotifyStateAndProgresss(string state, int progress, bool isCompletedSuccess = false)
        {
            // Example: progress 40 with AccumulatedWorksToTotal 0.5 gives 40*0.5 = 20, converted
            // with ToInt.
            var progressValue = (progress * AccumulatedWorksToTotal).ToInt();
            ProgressingEventHelper.NotifyStateAndProgresss(ProgressingHandler, state, progressValue, isCompletedSuccess);
        }

        public void NotifySuccess(string successState)
        {
            // This value goes straight to the helper, so it is scaled only once;
            // with 0.5, it reports 100*0.5 = 50.
            var progressValue = (100 * AccumulatedWorksToTotal).ToInt();
            ProgressingEventHelper.NotifyStateAndProgresss(ProgressingHandler, successState, progressValue, true);
        }

        public void NotifyFailed(string failedState)
        {
            // With the default weight of 1.0 this reports 100, so the args read as completed but
            // with IsCompletedSuccess false.
            var progressValue = (100 * AccumulatedWorksToTotal).ToInt();
            ProgressingEventHelper.NotifyStateAndProgresss(ProgressingHandler, failedState, progressValue, false);
        }

        public void NotifyProgress(int progress)
        {
            // The state is null here, and the value is scaled once inside NotifyStateAndProgresss.
            NotifyStateAndProgresss(null, progress, false);
        }
    }
}
