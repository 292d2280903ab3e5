// Stand-in for Prism (Prism.Core, Prism.Wpf): the generic and shorthand forms of Prism.Ioc's
// register and resolve calls, and the registration of navigation targets and dialogs by name.
using System;
using Prism.Mvvm;

namespace Prism.Ioc
{
    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }

        public static T Resolve<T>(this IContainerProvider provider, string name)
        {
            return (T)provider.Resolve(typeof(T), name);
        }
    }

    public static class ContainerRegistryExtensions
    {
        /// <summary>
        /// Registers <paramref name="type"/> as itself under <paramref name="name"/>; navigation
        /// finds a target by that name.
        /// </summary>
        public static IContainerRegistry Register(this IContainerRegistry registry, Type type, string name)
        {
            return registry.Register(type, type, name);
        }

        public static IContainerRegistry Register(this IContainerRegistry registry, Type type)
        {
            return registry.Register(type, type);
        }

        public static IContainerRegistry Register<T>(this IContainerRegistry registry)
        {
            return registry.Register(typeof(T), typeof(T));
        }

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            return registry.Register(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry, string name) where TTo : TFrom
        {
            return registry.Register(typeof(TFrom), typeof(TTo), name);
        }

        public static IContainerRegistry RegisterSingleton(this IContainerRegistry registry, Type type)
        {
            return registry.RegisterSingleton(type, type);
        }

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry)
        {
            return registry.RegisterSingleton(typeof(T), typeof(T));
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            return registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry registry, TInterface instance)
        {
            return registry.RegisterInstance(typeof(TInterface), instance);
        }

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry registry, TInterface instance, string name)
        {
            return registry.RegisterInstance(typeof(TInterface), instance, name);
        }

        public static bool IsRegistered<T>(this IContainerRegistry registry)
        {
            return registry.IsRegistered(typeof(T));
        }

        public static bool IsRegistered<T>(this IContainerRegistry registry, string name)
        {
            return registry.IsRegistered(typeof(T), name);
        }

        /// <summary>
        /// Registers a view that region navigation creates when asked for <paramref name="name"/>
        /// (by default the view's type name).
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null)
        {
            return registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>
        /// As <see cref="RegisterForNavigation{TView}"/>, and maps the view to its view model.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        {
            ViewModelLocationProvider.Register<TView, TViewModel>();
            return registry.RegisterForNavigation<TView>(name);
        }

        /// <summary>
        /// Registers a view that the dialog service shows when asked for <paramref name="name"/>
        /// (by default the view's type name).
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView>(this IContainerRegistry registry, string name = null)
        {
            return registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>
        /// As <see cref="RegisterDialog{TView}"/>, and maps the view to its view model, which must
        /// implement IDialogAware.
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        {
            ViewModelLocationProvider.Register<TView, TViewModel>();
            return registry.RegisterDialog<TView>(name);
        }
    }
}
