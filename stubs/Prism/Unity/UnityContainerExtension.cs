// Stand-in for Prism (Prism.Unity): Prism's container abstraction carried out by the Unity container.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;
using Unity.Registration;

namespace Prism.Unity
{
    /// <summary>
    /// Backs Prism's container calls with a new Unity container, in which it registers itself as
    /// extension, provider and registry; Register uses a transient lifetime, the other
    /// registrations a container-controlled one, and FindRegistration prefers a registration under
    /// that name as object.
    /// </summary>
    public sealed class UnityContainerExtension : IContainerExtension
    {
        public UnityContainerExtension()
        {
            Instance = new UnityContainer();
            Instance.RegisterInstance(typeof(IContainerExtension), null, this, new ContainerControlledLifetimeManager());
            Instance.RegisterInstance(typeof(IContainerProvider), null, this, new ContainerControlledLifetimeManager());
            Instance.RegisterInstance(typeof(IContainerRegistry), null, this, new ContainerControlledLifetimeManager());
        }

        public IUnityContainer Instance { get; }

        public object Resolve(Type type)
        {
            return Instance.Resolve(type, null);
        }

        public object Resolve(Type type, string name)
        {
            return Instance.Resolve(type, name);
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            return RegisterInstance(type, instance, null);
        }

        public IContainerRegistry RegisterInstance(Type type, object instance, string name)
        {
            Instance.RegisterInstance(type, name, instance, new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            return RegisterSingleton(from, to, null);
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name, new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            return Register(from, to, null);
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name, new TransientLifetimeManager());
            return this;
        }

        public bool IsRegistered(Type type)
        {
            return Instance.IsRegistered(type, null);
        }

        public bool IsRegistered(Type type, string name)
        {
            return Instance.IsRegistered(type, name);
        }

        /// <summary>
        /// The registration under <paramref name="name"/>: one as object (the form navigation
        /// targets and dialogs take) comes first, then any other. Null when none.
        /// </summary>
        internal IContainerRegistration FindRegistration(string name)
        {
            return Instance.Registrations
                .Where(r => r.Name == name)
                .OrderBy(r => r.RegisteredType == typeof(object) ? 0 : 1)
                .FirstOrDefault();
        }
    }
}
