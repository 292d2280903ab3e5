// Stand-in for Prism (Prism.Wpf): Prism.Regions' navigation types: parameters, context, result, the
// INavigationAware contract, the journal and the navigation service interfaces.
using System;
using System.Linq;
using Prism.Common;
using Prism.Navigation;

namespace Prism.Regions
{
    public class NavigationParameters : ParametersBase
    {
        public NavigationParameters()
        {
        }

        /// <summary>
        /// Reads the pairs of a query string such as "Title=abc".
        /// </summary>
        public NavigationParameters(string query)
            : base(query)
        {
        }
    }

    /// <summary>
    /// A navigation request as the views and view models see it.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri)
            : this(navigationService, uri, null)
        {
        }

        /// <summary>
        /// Parameters are the pairs of the uri's query followed by <paramref name="navigationParameters"/>;
        /// with no query they are <paramref name="navigationParameters"/> itself (or empty).
        /// </summary>
        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters navigationParameters)
        {
            NavigationService = navigationService;
            Uri = uri;

            var query = string.Empty;
            if (uri != null)
            {
                QueryString.SplitTarget(uri, out query);
            }

            if (query.Length == 0)
            {
                Parameters = navigationParameters ?? new NavigationParameters();
                return;
            }

            Parameters = new NavigationParameters(query);
            foreach (var pair in navigationParameters ?? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, object>>())
            {
                Parameters.AddEntry(pair.Key, pair.Value);
            }
        }

        public IRegionNavigationService NavigationService { get; }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }

    /// <summary>
    /// What a navigation came to: Result true on success, false with Error on failure.
    /// </summary>
    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public bool? Result { get; }

        public Exception Error { get; }

        public NavigationContext Context { get; }
    }

    /// <summary>
    /// Implemented by a view or its view model to take part in navigation.
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Called after the view has become the region's active view.
        /// </summary>
        void OnNavigatedTo(NavigationContext navigationContext);

        /// <summary>
        /// Whether this existing instance should be shown again for the request, instead of a new one.
        /// </summary>
        bool IsNavigationTarget(NavigationContext navigationContext);

        /// <summary>
        /// Called on the active view before the region navigates away from it.
        /// </summary>
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// The navigation history of one region.
    /// </summary>
    public interface IRegionNavigationJournal
    {
        bool CanGoBack { get; }

        /// <summary>
        /// Navigates the region to the previous entry.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Forgets the whole history, current entry included.
        /// </summary>
        void Clear();
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        IRegionNavigationJournal Journal { get; }

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }
}
