/*
 * Contract for objects that hold a ProgressingEventHandler callback and report a state text,
 * optionally with an integer progress.
 */
namespace MiveDor.Cashier.Model.Common.Event
{
    public interface IProgressingEventHandler
    {
        ProgressingEventHandler ProgressingHandler { get; set; }

        void NotifyState(string state);

        void NotifyStateAndProgresss(string state, int progress, bool isCompletedSuccess = false);
    }
}
