// Stand-in for Microsoft.Xaml.Behaviors.Wpf (AttachableCollection<T>, BehaviorCollection,
// TriggerCollection, TriggerActionCollection): the collections that Interaction.Behaviors,
// Interaction.Triggers and a trigger's Actions hold. An item added while the collection is attached
// is attached to the same element; an item removed is detached. Being freezable collections, they
// hand the element's DataContext and names on to their items, so bindings inside them resolve.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        /// <summary>
        /// The items as last seen, so that a Reset can detach the ones that are gone.
        /// </summary>
        private readonly List<T> _attachedItems = new List<T>();

        protected AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            AssociatedObject = dependencyObject;
            foreach (var item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (var item in this)
            {
                item.Detach();
            }
            AssociatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var gone = _attachedItems.Except(this).ToList();
            var added = this.Except(_attachedItems).ToList();
            _attachedItems.Clear();
            _attachedItems.AddRange(this);

            foreach (var item in gone)
            {
                item.Detach();
            }
            if (AssociatedObject != null)
            {
                foreach (var item in added)
                {
                    item.Attach(AssociatedObject);
                }
            }
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }
}
