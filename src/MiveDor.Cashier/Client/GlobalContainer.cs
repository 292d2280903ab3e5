/*
 * Static access point to the Prism container. Initialize must run with the application's container
 * extension before Resolve, RegisterInstance or LoadSubContent are called, since all of them read
 * the fields it sets. LoadSubContent registers a view under its type name and navigates a region
 * to it. For one named region, it instead deactivates the view when that view is already showing.
 */
using Prism.Ioc;
using Prism.Regions;
using System.Linq;
using System.Windows;

namespace MiveDor.Cashier.Client
{
    public static class GlobalContainer
    {
        /// <summary>
        ///Singleton
        /// </summary>
        public static void Initialize(IContainerExtension containerExtension)
        {
            _containerProvider = containerExtension;
            // Prism's IContainerExtension extends IContainerRegistry, so this cast yields the same
            // object and all three fields point at one container.
            _containerRegistry = containerExtension as IContainerRegistry;
            _containerExtension = containerExtension;
        }

        public static T Resolve<T>()
        {
            return _containerExtension.Resolve<T>();
        }

        public static IContainerRegistry RegisterInstance(object obj)
        {
            // The key is the runtime type's short name, so instances of the same class share one
            // key. This is the name that RequestNavigate uses in LoadSubContent.
            return _containerExtension.RegisterInstance(obj, obj.GetType().Name);
        }

        public static IContainerProvider ContainerProvider { get => _containerProvider; }
        public static IContainerRegistry ContainerRegistry { get => _containerRegistry; }
        
        private static IContainerProvider _containerProvider;
        private static IContainerRegistry _containerRegistry;
        private static IContainerExtension _containerExtension;

        [System.Obsolete("改为NavManager导航")]
        public static void LoadSubContent(FrameworkElement obj, string regionName, NavigationParameters parameters = null)
        {
            var cname = obj.GetType().Name;
            // Registering the view type under cname lets the RequestNavigate call below find it by
            // that name. The IsRegistered check keeps repeated calls from registering it twice.
            if (!ContainerRegistry.IsRegistered(obj.GetType(), cname))
                ContainerRegistry.Register(obj.GetType(), cname);
            // In this region, a second request for the view that is already active deactivates it
            // and returns without navigating, so the call acts as a toggle.
            if (regionName == "SuperMarket_SelectGoods")
            {
                var view = Resolve<IRegionManager>().Regions[regionName].ActiveViews.FirstOrDefault();
                if (view != null)
                {
                    if (view.GetType().Name == cname)
                    {
                        Resolve<IRegionManager>().Regions[regionName].Deactivate(view);
                        return;
                    }
                }
            }
            RegisterInstance(obj);
            var regionManager = Resolve<IRegionManager>();
            // The region's current active view is made visible before navigation. The
            // ContainsRegionWithName check keeps the indexer from being used on a region that does
            // not exist.
            if (regionManager.Regions.ContainsRegionWithName(regionName))
                if (regionManager.Regions[regionName].ActiveViews.FirstOrDefault() is FrameworkElement content)
                    content.Visibility = Visibility.Visible;
            Resolve<IRegionManager>().RequestNavigate(regionName, cname, parameters);
        }

        public static void ClearSubContent(string regionName)
        {
            Resolve<IRegionManager>().Regions[regionName].RemoveAll();
        }

    }
}
