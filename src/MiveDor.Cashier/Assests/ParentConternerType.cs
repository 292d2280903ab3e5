/*
 * Two values that tell a window parent apart from a control parent.
 */
namespace MiveDor.Cashier.Assests
{
    public enum ParentConternerType
    {
        Window,
        Control
    }
}
