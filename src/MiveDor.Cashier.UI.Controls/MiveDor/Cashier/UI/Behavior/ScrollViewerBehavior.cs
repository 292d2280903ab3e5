/*
 * Runs LoadMoreCommand when the attached ScrollViewer reports a scroll change while its vertical
 * offset equals its scrollable height, that is, when it sits at the bottom. The handler is hooked
 * in OnAttached and unhooked in OnDetaching, and DisableScrollHandling and EnableScrollHandling
 * flip a flag that makes it return early.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Behavior
{
    public class ScrollViewerBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Starts true, so the behavior reacts as soon as it is attached.
        /// </summary>
        private bool isHandlingScrollChanged = true;

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public static readonly DependencyProperty LoadMoreCommandProperty =
            DependencyProperty.Register("LoadMoreCommand", typeof(ICommand), typeof(ScrollViewerBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.ScrollChanged += OnScrollChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.ScrollChanged -= OnScrollChanged;
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!isHandlingScrollChanged)
            {
                return;
            }

            // ScrollChanged also fires for extent and viewport changes. When the content fits
            // without scrolling, both values are 0, so any such event runs the command.
            if (AssociatedObject.VerticalOffset == AssociatedObject.ScrollableHeight)
            {                
                // The command is called with a null parameter, and only if CanExecute allows it.
                if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                {                    
                    LoadMoreCommand.Execute(null);
                }
            }
        }

        public void DisableScrollHandling()
        {
            isHandlingScrollChanged = false;
        }

        public void EnableScrollHandling()
        {
            isHandlingScrollChanged = true;
        }
    }
}
