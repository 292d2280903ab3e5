using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Interaction logic for AddAndSubTractButton.xaml
    /// </summary>
    public partial class AddAndSubTractButton : UserControl
    {
        /// <summary>
        /// Each args object is built once in the constructor, with this control as source, and is
        /// reused on every raise of its event.
        /// </summary>
        private RoutedEventArgs argsAdd;
        private RoutedEventArgs argsSub;
        private RoutedEventArgs argsTextChange;
        /// <summary>
        /// Bubbling events, so a parent element can handle plus, minus and text edits from any
        /// quantity box inside it.
        /// </summary>
        public static readonly RoutedEvent AddClickEvent = EventManager.RegisterRoutedEvent(nameof(AddClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddAndSubTractButton));

        public event RoutedEventHandler AddClick
        {
            add { this.AddHandler(AddClickEvent, value); }
            remove { this.RemoveHandler(AddClickEvent, value); }
        }

        public static readonly RoutedEvent SubTrackClickEvent = EventManager.RegisterRoutedEvent(nameof(SubTrackClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddAndSubTractButton));
        public event RoutedEventHandler SubTrackClick
        {
            add { this.AddHandler(SubTrackClickEvent, value); }
            remove { this.RemoveHandler(SubTrackClickEvent, value); }
        }
        public static readonly RoutedEvent TextChangeEvent = EventManager.RegisterRoutedEvent(nameof(TextChange), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddAndSubTractButton));
        public event RoutedEventHandler TextChange
        {
            add { this.AddHandler(TextChangeEvent, value); }
            remove { this.RemoveHandler(TextChangeEvent, value); }
        }

        public AddAndSubTractButton()
        {
            InitializeComponent();

            argsAdd = new RoutedEventArgs(AddClickEvent, this);
            argsSub = new RoutedEventArgs(SubTrackClickEvent, this);
            argsTextChange = new RoutedEventArgs(TextChangeEvent, this);
        }

        private void SubCustomButton_Click(object sender, RoutedEventArgs e)
        {
            argsSub.Handled = false;
            this.RaiseEvent(argsSub);
        }

        private void ADDCustomButton_Click(object sender, RoutedEventArgs e)
        {
            argsAdd.Handled = false;
            this.RaiseEvent(argsAdd);
        }

        /// <summary>
        /// Fires on every edit of the inner text box. The event carries no text, so handlers must
        /// read it from the control.
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RaiseEvent(argsTextChange);
        }
    }
}
