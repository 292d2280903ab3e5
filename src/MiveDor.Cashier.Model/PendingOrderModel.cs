/*
 * Holds four bindable order counters. Each int setter stores the value and raises
 * OnPropertyChanged from BaseModel under the property's own lower-case name, but only when the
 * value actually changes.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class PendingOrderModel : BaseModel
    {
        private int _orderedCount;
        public int orderedCount
        {
            get { return _orderedCount; }
            set
            {
                // Equal values return before the field is written, so pushing the same count on
                // every refresh raises no notification. The four counters update independently, so
                // a view sees each change separately, not as one batch.
                if (_orderedCount == value)
                    return;

                _orderedCount = value;
                OnPropertyChanged(nameof(orderedCount));
            }
        }

        private int _pendingCount;
        public int pendingCount
        {
            get { return _pendingCount; }
            set
            {
                if (_pendingCount == value)
                    return;

                _pendingCount = value;
                OnPropertyChanged(nameof(pendingCount));
            }
        }

        private int _waitShipCount;
        public int waitShipCount
        {
            get { return _waitShipCount; }
            set
            {
                if (_waitShipCount == value)
                    return;

                _waitShipCount = value;
                OnPropertyChanged(nameof(waitShipCount));
            }
        }

        private int _waitTakeCount;
        public int waitTakeCount
        {
            get { return _waitTakeCount; }
            set
            {
                if (_waitTakeCount == value)
                    return;

                _waitTakeCount = value;
                OnPropertyChanged(nameof(waitTakeCount));
            }
        }
    }
}
