/*
 * Holds a width and a height that notify bindings when they change, first set through the
 * constructor.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class ScreenSizeModel : BaseModel
    {
        /// <summary>
        /// Assigns through the properties, so each setter's guard runs; a zero argument equals the
        /// default field and raises nothing.
        /// </summary>
        public ScreenSizeModel(double width, double height)
        {
            ActualWidth = width;
            ActualHeght = height;
        }

        private double _ActualWidth;
        /// <summary>
        /// 宽度
        /// </summary>
        public double ActualWidth
        {
            get { return _ActualWidth; }
            set { if (_ActualWidth == value) return; _ActualWidth = value; OnPropertyChanged(nameof(ActualWidth)); }
        }

        private double _ActualHeght;
        /// <summary>
        /// 高度
        /// </summary>
        public double ActualHeght
        {
            get { return _ActualHeght; }
            set { if (_ActualHeght == value) return; _ActualHeght = value; OnPropertyChanged(nameof(ActualHeght)); }
        }
    }
}
