// Stand-in for Microsoft.Xaml.Behaviors.Wpf (TriggerBase, TriggerAction): a trigger is attached to
// an element and, when it fires, invokes each of its actions (written as its XAML content) with
// the argument of the firing.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    [ContentProperty(nameof(Actions))]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Actions), typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        private DependencyObject _associatedObject;

        internal TriggerBase()
        {
            // Held as a property value, so the actions take the trigger (and through it the
            // element) as their context for bindings.
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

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
            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }
            OnDetaching();
            Actions.Detach();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Runs every action in order, each with the given argument.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            // No PreviewInvoke event is raised first, as the library does, so a handler cannot
            // cancel the firing. The actions run at once, in collection order.
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        internal TriggerAction()
        {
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

        internal void CallInvoke(object parameter)
        {
            // Here the only gate is being attached. The library's action also has an IsEnabled
            // property, true by default, that can switch the action off, and this stub lacks it.
            if (_associatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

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
}
