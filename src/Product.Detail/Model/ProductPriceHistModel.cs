using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Dtos;

namespace Product.Detail.Model
{
    /// <summary>
    /// Class ProductPriceHistModel.
    /// </summary>
    public class ProductPriceHistModel : INotifyPropertyChanged
    {
        #region [ Fields ]

        /// <summary>
        /// The price history list
        /// </summary>
        private ObservableCollection<PriceHisData> priceHistoryList = new ObservableCollection<PriceHisData>();

        /// <summary>
        /// The price change type list.
        /// </summary>
        private ObservableCollection<PriceChangeType> priceChangeTypeList = new ObservableCollection<PriceChangeType>();

        /// <summary>
        /// The operator list
        /// </summary>
        private ObservableCollection<ComboBoxInfo> operatorList = new ObservableCollection<ComboBoxInfo>();

        /// <summary>
        /// The time select list
        /// </summary>
        private ObservableCollection<ComboBoxInfo> operatorTimeList = new ObservableCollection<ComboBoxInfo>();

        /// <summary>
        /// The product identifier
        /// </summary>
        private long productId;

        /// <summary>
        /// The start date time
        /// </summary>
        private string startDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// The end date time
        /// </summary>
        private string endDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// Whether or not the date time is shown.
        /// </summary>
        private bool isShowDateTime;

        /// <summary>
        /// Whether or not the show message.
        /// </summary>
        private bool isShowMessage = true;

        #endregion

        #region [ Events ]

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The observable collection used to get or set the ProductPriceHistoryList.
        /// </summary>
        public ObservableCollection<PriceHisData> ProductPriceHistoryList 
        { 
            get
            {
                return priceHistoryList;
            }

            set
            {
                // Equals falls back to reference identity for a collection, so only assigning a
                // different instance (or null) notifies. Adding or removing rows in the current
                // one raises CollectionChanged instead of PropertyChanged.
                if (Equals(priceHistoryList, value)) return;
                priceHistoryList = value;
                OnPropertyChanged(PropertyChangedArgsCache.ProductPriceHistoryList);
            }
        }

        /// <summary>
        /// The observable collection used to get or set the PriceChangeTypeList.
        /// </summary>
        public ObservableCollection<PriceChangeType> PriceChangeTypeList
        {
            get
            {
                return priceChangeTypeList;
            }

            set
            {
                // As with ProductPriceHistoryList, only a new instance notifies here; edits to the
                // existing collection do not.
                if (Equals(priceChangeTypeList, value)) return;
                priceChangeTypeList = value;
                OnPropertyChanged(PropertyChangedArgsCache.PriceChangeTypeList);
            }
        }

        /// <summary>
        /// The observable collection used to get or set the OperatorList.
        /// </summary>
        public ObservableCollection<ComboBoxInfo> OperatorList
        {
            get
            {
                return operatorList;
            }

            set
            {
                // Only a new instance notifies; edits to the existing collection do not.
                if (Equals(operatorList, value)) return;
                operatorList = value;
                OnPropertyChanged(PropertyChangedArgsCache.OperatorList);
            }
        }

        /// <summary>
        /// The observable collection used to get or set the OperatorTimeList.
        /// </summary>
        public ObservableCollection<ComboBoxInfo> OperatorTimeList
        {
            get
            {
                return operatorTimeList;
            }

            set
            {
                // Only a new instance notifies; edits to the existing collection do not.
                if (Equals(operatorTimeList, value)) return;
                operatorTimeList = value;
                OnPropertyChanged(PropertyChangedArgsCache.OperatorTimeList);
            }
        }

        /// <summary>
        /// The int64 used to get or set the ProductId.
        /// </summary>
        public long ProductId
        {
            get
            {
                return productId;
            }

            set
            {
                if (productId == value) return;
                productId = value;
                OnPropertyChanged(PropertyChangedArgsCache.ProductId);
            }
        }

        /// <summary>
        /// The string used to get or set the StartDateTime.
        /// </summary>
        public string StartDateTime
        {
            get
            {
                // Both times start as the construction moment to the second, so start equals end
                // until one is set. No culture is passed, so the ':' in the format becomes the
                // current culture's time separator.
                return startDateTime;
            }

            set
            {
                // Ordinal comparison treats any character difference, such as an added space, as a
                // change and notifies. Null against null counts as equal and raises nothing.
                if (string.Equals(startDateTime, value, StringComparison.Ordinal)) return;
                startDateTime = value;
                OnPropertyChanged(PropertyChangedArgsCache.StartDateTime);
            }
        }

        /// <summary>
        /// The string used to get or set the EndDateTime.
        /// </summary>
        public string EndDateTime
        {
            get
            {
                return endDateTime;
            }

            set
            {
                if (string.Equals(endDateTime, value, StringComparison.Ordinal)) return;
                endDateTime = value;
                OnPropertyChanged(PropertyChangedArgsCache.EndDateTime);
            }
        }

        /// <summary>
        /// The boolean used to get or set the IsShowDateTime.
        /// </summary>
        public bool IsShowDateTime
        {
            get
            {
                return isShowDateTime;
            }

            set
            {
                if (isShowDateTime == value) return;
                isShowDateTime = value;
                OnPropertyChanged(PropertyChangedArgsCache.IsShowDateTime);
            }
        }

        /// <summary>
        /// The boolean used to get or set the IsShowMessage.
        /// </summary>
        public bool IsShowMessage
        {
            get
            {
                // This starts true while IsShowDateTime starts false. No event is raised for these
                // initial values, so a view reads them when it first binds.
                return isShowMessage;
            }

            set
            {
                if (isShowMessage == value) return;
                isShowMessage = value;
                OnPropertyChanged(PropertyChangedArgsCache.IsShowMessage);
            }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        #endregion
    }  
}
