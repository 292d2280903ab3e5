// Stand-in for Prism (Prism.Wpf): Prism.Regions' region, region collection and region manager contracts.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    /// <summary>
    /// A named place in the UI (a content control marked with RegionManager.RegionName) that holds
    /// views and shows the active one.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        /// <summary>
        /// The region manager the region is registered with, or null.
        /// </summary>
        IRegionManager RegionManager { get; }

        /// <summary>
        /// Every view the region holds, active or not.
        /// </summary>
        IEnumerable<object> Views { get; }

        /// <summary>
        /// The view shown (at most one).
        /// </summary>
        IEnumerable<object> ActiveViews { get; }

        IRegionNavigationService NavigationService { get; }

        void Add(object view);

        void Remove(object view);

        void RemoveAll();

        /// <summary>
        /// Shows a view the region holds, in place of the one shown.
        /// </summary>
        void Activate(object view);

        /// <summary>
        /// Stops showing the view; it stays in the region.
        /// </summary>
        void Deactivate(object view);

        void RequestNavigate(string target);

        void RequestNavigate(string target, NavigationParameters navigationParameters);

        void RequestNavigate(string target, Action<NavigationResult> navigationCallback);

        void RequestNavigate(string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        /// <summary>
        /// The region with this name; throws KeyNotFoundException when there is none.
        /// </summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }
}
