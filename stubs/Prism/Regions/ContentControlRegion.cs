// Stand-in for Prism (Prism.Wpf): a region on a WPF content control. It holds views and shows one
// at a time as the control's content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Prism.Regions
{
    /// <summary>
    /// Keeps the region's views in a list and mirrors the one active view into the host control's
    /// Content, while navigation requests go to a RegionNavigationService built over this region.
    /// </summary>
    internal sealed class ContentControlRegion : IRegion
    {
        private readonly List<object> _views = new List<object>();
        private object _activeView;

        public ContentControlRegion(string name, ContentControl host)
        {
            Name = name;
            Host = host;
            NavigationService = new RegionNavigationService(this);
        }

        public string Name { get; }

        public ContentControl Host { get; }

        public IRegionManager RegionManager { get; internal set; }

        public IEnumerable<object> Views => _views.ToArray();

        public IEnumerable<object> ActiveViews => _activeView == null ? Enumerable.Empty<object>() : new[] { _activeView };

        public IRegionNavigationService NavigationService { get; }

        public void Add(object view)
        {
            // Adding a view the region already holds is ignored in this stub, unlike Prism, which
            // throws InvalidOperationException.
            if (!_views.Contains(view))
            {
                _views.Add(view);
            }
        }

        public void Remove(object view)
        {
            Deactivate(view);
            _views.Remove(view);
        }

        public void RemoveAll()
        {
            if (_activeView != null)
            {
                Deactivate(_activeView);
            }

            _views.Clear();
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException($"The view {view} is not in the region '{Name}'.", nameof(view));
            }

            _activeView = view;
            if (!ReferenceEquals(Host.Content, view))
            {
                Host.Content = view;
            }
        }

        public void Deactivate(object view)
        {
            if (_activeView != null && ReferenceEquals(_activeView, view))
            {
                _activeView = null;
                Host.Content = null;
            }
        }

        public void RequestNavigate(string target)
        {
            RequestNavigate(target, null, null);
        }

        public void RequestNavigate(string target, NavigationParameters navigationParameters)
        {
            RequestNavigate(target, null, navigationParameters);
        }

        public void RequestNavigate(string target, Action<NavigationResult> navigationCallback)
        {
            RequestNavigate(target, navigationCallback, null);
        }

        public void RequestNavigate(string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            NavigationService.RequestNavigate(new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
