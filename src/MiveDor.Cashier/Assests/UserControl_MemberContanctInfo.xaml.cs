/*
 * A WPF user control that holds one contact's person, phone, address and numeric id, plus a
 * DeleteVisibility dependency property that defaults to Visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Assests
{
    public partial class MemberContanctInfo : UserControl
    {
        /// <summary>
        /// These backing fields sit behind plain CLR properties that raise no change notification,
        /// so setting them does not update the UI, and they cannot be the target of a data binding.
        /// </summary>
        private string _ContactPerson;
        private string _ContactPhone;
        private string _ContactAddress;
        private long _id;

        public string ContactPerson
        {
            get { return _ContactPerson; }
            set { _ContactPerson = value; }
        }
        public string ContactPhone
        {
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
        }
        public string ContactAddress
        {
            get { return _ContactAddress; }
            set { _ContactAddress = value; }
        }
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Only this value is a registered dependency property, so it can be bound or styled; until
        /// something sets it, the getter returns Visible.
        /// </summary>
        public static readonly DependencyProperty DeleteVisibilityProperty = DependencyProperty.Register
            ("DeleteVisibility", typeof(Visibility), typeof(MemberContanctInfo), new PropertyMetadata(Visibility.Visible));

        public Visibility DeleteVisibility
        {
            get { return (Visibility)(GetValue(DeleteVisibilityProperty)); }
            set { SetValue(DeleteVisibilityProperty, value); }
        }

        public MemberContanctInfo()
        {
            InitializeComponent();
        }
    }
}
