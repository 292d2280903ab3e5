// Stand-in for Microsoft.Xaml.Behaviors.Wpf (IAttachedObject): what behaviours, triggers and
// actions share: they are attached to one element and detached from it again.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public interface IAttachedObject
    {
        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
