/*
 * Callback type that takes one ProgressingEventArgs and returns nothing.
 */
namespace MiveDor.Cashier.Model.Common.Event
{
    public delegate void ProgressingEventHandler(ProgressingEventArgs args);
}
