// Stand-in for Prism (Prism.Wpf): Prism.Regions.RegionManager, the regions of the application and the
// attached properties that make WPF content controls into regions (RegionName) and tie a window or
// view to its region manager (RegionManager).
//
// A content control with a RegionName is registered with the region manager found on it or on its
// nearest logical (else visual) ancestor, as soon as there is one: when the name is set, when the
// control is loaded, when a RegionManager is set above it, and before each look-up or navigation.
// Setting a host's RegionManager to null takes its region out of the manager it was in. Two hosts of
// one name under one manager: the one in use keeps the name, the other waits until it is free.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Prism.Ioc;
using Prism.Logging;

namespace Prism.Regions
{
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null, OnRegionManagerChanged));

        private static readonly DependencyProperty RegionProperty =
            DependencyProperty.RegisterAttached("Region", typeof(ContentControlRegion), typeof(RegionManager), new PropertyMetadata(null));

        /// <summary>
        /// Region hosts not yet registered with a region manager.
        /// </summary>
        private static readonly List<WeakReference<ContentControl>> PendingHosts = new List<WeakReference<ContentControl>>();

        private static bool _settingHostManager;

        private readonly RegionCollection _regions;

        public RegionManager(IContainerExtension container)
        {
            Container = container;
            _regions = new RegionCollection();
        }

        public IRegionCollection Regions => _regions;

        internal IContainerProvider Container { get; }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        /// <summary>
        /// Registers every pending region host that now has a region manager above it.
        /// </summary>
        public static void UpdateRegions()
        {
            ContentControl[] hosts;
            lock (PendingHosts)
            {
                PendingHosts.RemoveAll(r => !r.TryGetTarget(out _));
                hosts = PendingHosts.Select(r => r.TryGetTarget(out var host) ? host : null).Where(h => h != null).ToArray();
            }

            foreach (var host in hosts)
            {
                if (host.CheckAccess())
                {
                    TryRegister(host);
                }
            }
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, null, null);
        }

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            RequestNavigate(regionName, source, null, navigationParameters);
        }

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback)
        {
            RequestNavigate(regionName, source, navigationCallback, null);
        }

        /// <summary>
        /// Navigates the named region to the view registered as <paramref name="source"/>; when the
        /// region does not exist the callback gets a failed result.
        /// </summary>
        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (!Regions.ContainsRegionWithName(regionName))
            {
                var error = new KeyNotFoundException($"The region '{regionName}' is not registered with the region manager.");
                var context = new NavigationContext(null, new Uri(source, UriKind.RelativeOrAbsolute), navigationParameters);
                if (navigationCallback == null)
                {
                    PrismTrace.Error($"Navigation to '{source}' failed", error);
                }

                navigationCallback?.Invoke(new NavigationResult(context, error));
                return;
            }

            Regions[regionName].RequestNavigate(source, navigationCallback, navigationParameters);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            if (!(d is ContentControl host))
            {
                throw new InvalidOperationException($"RegionManager.RegionName '{e.NewValue}' is set on a {d.GetType().Name}; regions are content controls.");
            }

            var old = (ContentControlRegion)host.GetValue(RegionProperty);
            if (old != null)
            {
                (old.RegionManager as RegionManager)?._regions.Remove(old);
                old.RegionManager = null;
                host.ClearValue(RegionProperty);
                host.Loaded -= OnHostLoaded;
            }

            if (e.NewValue == null)
            {
                return;
            }

            host.SetValue(RegionProperty, new ContentControlRegion((string)e.NewValue, host));
            host.Loaded += OnHostLoaded;
            AddPending(host);
            TryRegister(host);
        }

        private static void OnRegionManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (_settingHostManager)
            {
                return;
            }

            var region = (ContentControlRegion)d.GetValue(RegionProperty);
            if (region != null && region.RegionManager != e.NewValue)
            {
                if (region.RegionManager is RegionManager oldManager)
                {
                    oldManager._regions.Remove(region);
                    region.RegionManager = null;
                    AddPending(region.Host);
                }

                if (e.NewValue != null)
                {
                    TryRegister(region.Host);
                }
            }

            UpdateRegions();
        }

        private static void OnHostLoaded(object sender, RoutedEventArgs e)
        {
            TryRegister((ContentControl)sender);
        }

        private static void AddPending(ContentControl host)
        {
            lock (PendingHosts)
            {
                if (!PendingHosts.Any(r => r.TryGetTarget(out var pending) && pending == host))
                {
                    PendingHosts.Add(new WeakReference<ContentControl>(host));
                }
            }
        }

        private static void RemovePending(ContentControl host)
        {
            lock (PendingHosts)
            {
                PendingHosts.RemoveAll(r => !r.TryGetTarget(out var pending) || pending == host);
            }
        }

        private static void TryRegister(ContentControl host)
        {
            var region = (ContentControlRegion)host.GetValue(RegionProperty);
            if (region == null || region.RegionManager != null)
            {
                RemovePending(host);
                return;
            }

            if (!(FindRegionManager(host) is RegionManager manager))
            {
                return;
            }

            if (!manager._regions.TryAdd(region, manager))
            {
                return;
            }

            region.RegionManager = manager;
            SetHostManager(host, manager);
            RemovePending(host);
        }

        /// <summary>
        /// Sets a host's RegionManager property without the change being taken as a request.
        /// </summary>
        internal static void SetHostManager(ContentControl host, IRegionManager manager)
        {
            _settingHostManager = true;
            try
            {
                if (manager == null)
                {
                    host.ClearValue(RegionManagerProperty);
                }
                else
                {
                    host.SetValue(RegionManagerProperty, manager);
                }
            }
            finally
            {
                _settingHostManager = false;
            }
        }

        internal static void ReturnToPending(ContentControlRegion region)
        {
            region.RegionManager = null;
            SetHostManager(region.Host, null);
            AddPending(region.Host);
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                var manager = GetRegionManager(current);
                if (manager != null)
                {
                    return manager;
                }
            }

            return null;
        }

        /// <summary>
        /// Whether the nearest region manager above <paramref name="host"/> (not counting its own) is
        /// <paramref name="manager"/>.
        /// </summary>
        private static bool ReachesManager(DependencyObject host, IRegionManager manager)
        {
            for (var current = GetParent(host); current != null; current = GetParent(current))
            {
                var found = GetRegionManager(current);
                if (found != null)
                {
                    return found == manager;
                }
            }

            return false;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent == null && (element is Visual || element is Visual3D))
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            return parent;
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, ContentControlRegion> _regions = new Dictionary<string, ContentControlRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    UpdateRegions();
                    if (!_regions.TryGetValue(regionName, out var region))
                    {
                        throw new KeyNotFoundException($"The region '{regionName}' is not registered with the region manager.");
                    }

                    return region;
                }
            }

            public bool ContainsRegionWithName(string regionName)
            {
                UpdateRegions();
                return _regions.ContainsKey(regionName);
            }

            /// <summary>
            /// Adds the region unless one of the same name is registered and still in use. The one
            /// registered gives way when its host is not loaded and either the new host is loaded or
            /// the old one is no longer below this manager (a view taken out of its region).
            /// </summary>
            public bool TryAdd(ContentControlRegion region, RegionManager manager)
            {
                if (_regions.TryGetValue(region.Name, out var existing) && existing != region)
                {
                    var replace = !existing.Host.IsLoaded && (region.Host.IsLoaded || !ReachesManager(existing.Host, manager));
                    if (!replace)
                    {
                        return false;
                    }

                    ReturnToPending(existing);
                }

                _regions[region.Name] = region;
                return true;
            }

            public void Remove(ContentControlRegion region)
            {
                if (_regions.TryGetValue(region.Name, out var existing) && existing == region)
                {
                    _regions.Remove(region.Name);
                }
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                return _regions.Values.Cast<IRegion>().ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
