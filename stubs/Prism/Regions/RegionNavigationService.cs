// Stand-in for Prism (Prism.Wpf): navigation within one region. A request tells the active view that
// it is left, finds the target among the region's views (same registered type or type name, and
// IsNavigationTarget true or not navigation-aware) or has the container build it under the
// requested name and wires its view model, shows it, records it in the journal, tells it that it
// is navigated to, and reports the result to the callback.
using System;
using System.Linq;
using System.Windows;
using Prism.Container.Extensions;
using Prism.Logging;
using Prism.Mvvm;
using Prism.Navigation;

namespace Prism.Regions
{
    internal sealed class RegionNavigationService : IRegionNavigationService
    {
        private readonly ContentControlRegion _region;
        private readonly RegionNavigationJournal _journal;

        public RegionNavigationService(ContentControlRegion region)
        {
            _region = region;
            _journal = new RegionNavigationJournal(this);
        }

        public IRegion Region => _region;

        public IRegionNavigationJournal Journal => _journal;

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            var context = new NavigationContext(this, target, navigationParameters);
            NavigationResult result;
            try
            {
                var container = (_region.RegionManager as RegionManager)?.Container
                    ?? throw new InvalidOperationException($"The region '{_region.Name}' is not registered with a region manager.");

                foreach (var activeView in _region.ActiveViews.ToArray())
                {
                    Notify(activeView, aware => aware.OnNavigatedFrom(context));
                }

                var name = QueryString.SplitTarget(target, out _);
                var view = FindExistingView(context, name, NamedResolution.MappedType(container, name));
                if (view == null)
                {
                    view = NamedResolution.Resolve(container, name);
                    ViewModelLocator.AutoWireIfNeeded(view);
                    _region.Add(view);
                }

                _journal.Record(new RegionNavigationJournal.Entry(target, navigationParameters));
                _region.Activate(view);
                Notify(view, aware => aware.OnNavigatedTo(context));
                result = new NavigationResult(context, true);
            }
            catch (Exception exception)
            {
                if (navigationCallback == null)
                {
                    PrismTrace.Error($"Navigation of region '{_region.Name}' to '{target}' failed", exception);
                }

                result = new NavigationResult(context, exception);
            }

            navigationCallback?.Invoke(result);
        }

        private object FindExistingView(NavigationContext context, string name, Type mappedType)
        {
            foreach (var view in _region.Views)
            {
                var type = view.GetType();
                if (type != mappedType && type.Name != name && type.FullName != name)
                {
                    continue;
                }

                var viewAware = view as INavigationAware;
                var modelAware = (view as FrameworkElement)?.DataContext as INavigationAware;
                if (viewAware == null && modelAware == null)
                {
                    return view;
                }

                if ((viewAware != null && viewAware.IsNavigationTarget(context)) || (modelAware != null && modelAware.IsNavigationTarget(context)))
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls <paramref name="call"/> on the view and on its view model, each that is INavigationAware.
        /// </summary>
        private static void Notify(object view, Action<INavigationAware> call)
        {
            if (view is INavigationAware viewAware)
            {
                call(viewAware);
            }

            if ((view as FrameworkElement)?.DataContext is INavigationAware modelAware && !ReferenceEquals(modelAware, view))
            {
                call(modelAware);
            }
        }
    }
}
