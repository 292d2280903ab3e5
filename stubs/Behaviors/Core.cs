// Stand-in for Microsoft.Xaml.Behaviors.Wpf: the namespace Microsoft.Xaml.Behaviors.Core, which
// FW_MorePayViewModel (src/MiveDor.Cashier) imports with a using line but takes no type from. It holds one
// internal marker, only so that the using directive resolves.
namespace Microsoft.Xaml.Behaviors.Core
{
    internal static class NamespaceMarker
    {
    }
}
