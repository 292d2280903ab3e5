// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Behavior, Behavior<T>): the base of the project's
// behaviours. Attach hands the element over and calls OnAttached, where a behaviour hooks its
// events; Detach calls OnDetaching, where it unhooks them, and lets the element go.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Animatable, IAttachedObject
    {
        private readonly Type _associatedType;

        private DependencyObject _associatedObject;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, _associatedObject))
            {
                return;
            }
            if (_associatedObject != null)
            {
                throw new InvalidOperationException($"{GetType().Name} is already attached to another element.");
            }
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            }
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
