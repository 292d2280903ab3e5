/*
 * Lets an implementing type expose a WPF Frame through a get-only property.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Assests.Routing
{
    public interface IFrameNavigable
    {
        Frame Frame { get; }
    }
}
