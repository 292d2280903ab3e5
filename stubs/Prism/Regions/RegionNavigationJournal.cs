// Stand-in for Prism (Prism.Wpf): the navigation history of one region.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    internal sealed class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly IRegionNavigationService _navigationService;

        // Field name read by reflection in the project's NavigationExtensions.PrintAllStackCount.
        private readonly Stack<Entry> backStack = new Stack<Entry>();

        private Entry _current;
        private bool _goingBack;

        public RegionNavigationJournal(IRegionNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public bool CanGoBack => backStack.Count > 0;

        /// <summary>
        /// Navigates to the previous entry; if that fails, the entry stays in the history.
        /// </summary>
        public void GoBack()
        {
            if (!CanGoBack)
            {
                return;
            }

            var entry = backStack.Pop();
            _goingBack = true;
            try
            {
                _navigationService.RequestNavigate(entry.Uri, result =>
                {
                    if (result.Result != true)
                    {
                        backStack.Push(entry);
                    }
                }, entry.Parameters);
            }
            finally
            {
                _goingBack = false;
            }
        }

        public void Clear()
        {
            backStack.Clear();
            _current = null;
        }

        /// <summary>
        /// Makes <paramref name="entry"/> the current entry; the one it replaces goes onto the back
        /// history unless this is a navigation back.
        /// </summary>
        internal void Record(Entry entry)
        {
            if (!_goingBack && _current != null)
            {
                backStack.Push(_current);
            }

            _current = entry;
        }

        internal sealed class Entry
        {
            public Entry(Uri uri, NavigationParameters parameters)
            {
                Uri = uri;
                Parameters = parameters;
            }

            public Uri Uri { get; }

            public NavigationParameters Parameters { get; }
        }
    }
}
