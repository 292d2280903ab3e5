// Stand-in for Prism (Prism.Wpf): Prism.Mvvm.ViewModelLocator, the AutoWireViewModel attached
// property that gives a view the view model ViewModelLocationProvider finds for it.
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, OnAutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            if ((bool?)e.NewValue == true)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
            }
        }

        /// <summary>
        /// Wires the view model of a view that the container built (a shell, a navigation target,
        /// a dialog) unless the view has its own DataContext or opted out with
        /// AutoWireViewModel="False".
        /// </summary>
        internal static void AutoWireIfNeeded(object view)
        {
            if (view is FrameworkElement element
                && GetAutoWireViewModel(element) == null
                && element.ReadLocalValue(FrameworkElement.DataContextProperty) == DependencyProperty.UnsetValue)
            {
                SetAutoWireViewModel(element, true);
            }
        }
    }
}
