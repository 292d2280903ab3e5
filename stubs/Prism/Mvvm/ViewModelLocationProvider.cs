// Stand-in for Prism (Prism.Core): Prism.Mvvm.ViewModelLocationProvider, which finds and builds the
// view model of a view: a registered mapping first, else the naming convention
// Xxx.Views.FooView -> Xxx.ViewModels.FooViewModel (or Xxx.ViewModel.FooViewModel).
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _viewModelTypes = new Dictionary<Type, Type>();

        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        /// <summary>
        /// Sets how a view model is built from its type (the application hands in its container).
        /// </summary>
        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Maps a view type to its view model type; a later mapping of the same view replaces it.
        /// </summary>
        public static void Register<TView, TViewModel>()
        {
            lock (_viewModelTypes)
            {
                _viewModelTypes[typeof(TView)] = typeof(TViewModel);
            }
        }

        /// <summary>
        /// Builds the view model of <paramref name="view"/> and hands both to
        /// <paramref name="setDataContextCallback"/>; does nothing when no view model type is found.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
            {
                return;
            }

            setDataContextCallback(view, _defaultViewModelFactory(view, viewModelType));
        }

        private static Type GetViewModelType(Type viewType)
        {
            lock (_viewModelTypes)
            {
                if (_viewModelTypes.TryGetValue(viewType, out var registered))
                {
                    return registered;
                }
            }

            var viewName = viewType.FullName;
            if (viewName == null)
            {
                return null;
            }

            var suffix = viewName.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            foreach (var folder in new[] { ".ViewModels.", ".ViewModel." })
            {
                var viewModelName = viewName.Replace(".Views.", folder) + suffix;
                var viewModelType = viewType.Assembly.GetType(viewModelName);
                if (viewModelType != null)
                {
                    return viewModelType;
                }
            }

            return null;
        }
    }
}
