// Stand-in for Prism (Prism.Container.Extensions): resolving what is registered under a name, the way
// region navigation and the dialog service find their views.
using System;
using Prism.Ioc;
using Prism.Unity;

namespace Prism.Container.Extensions
{
    internal static class NamedResolution
    {
        /// <summary>
        /// Builds (or returns the instance of) the registration named <paramref name="name"/>.
        /// </summary>
        public static object Resolve(IContainerProvider container, string name)
        {
            Type registeredType;
            if (container is UnityContainerExtension unity)
            {
                registeredType = unity.FindRegistration(name)?.RegisteredType;
            }
            else
            {
                registeredType = container is IContainerRegistry registry && registry.IsRegistered(typeof(object), name) ? typeof(object) : null;
            }

            if (registeredType == null)
            {
                throw new InvalidOperationException($"Nothing is registered under the name '{name}'.");
            }

            return container.Resolve(registeredType, name);
        }

        /// <summary>
        /// The type that the registration named <paramref name="name"/> builds, or null when it is
        /// not known.
        /// </summary>
        public static Type MappedType(IContainerProvider container, string name)
        {
            var mapped = (container as UnityContainerExtension)?.FindRegistration(name)?.MappedToType;
            return mapped == typeof(object) ? null : mapped;
        }
    }
}
