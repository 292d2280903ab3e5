/*
 * Carries one merchant account's identity, contact and card fields plus a selection flag, as a
 * bindable object whose property setters raise PropertyChanged.
 */
using PropertyChanged;
using System.ComponentModel;

namespace MiveDor.Cashier.Model.Activation
{
    public class AccountInfo : INotifyPropertyChanged
    {
        public long Id { get; set; }

        public string Merchantno { get; set; }

        public string Legalname { get; set; }

        public string Accountphone { get; set; }

        public string Cardbank { get; set; }

        public string Cardnum { get; set; }

        public string Merchantname { get; set; }

        public string SalesmanName { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// No code here raises this event; the PropertyChanged weaver injects the raise into each
        /// auto-property setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
