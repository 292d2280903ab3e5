using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// BestSaleContorl.xaml 的交互逻辑
    /// </summary>
    public partial class BestSaleContorl : UserControl
    {
        /// <summary>
        /// Only assigning a new list fires the callback. Adding to the same list or editing an
        /// item's properties does not rebuild the rows.
        /// </summary>
        public static readonly DependencyProperty BestSellingProperty =
            DependencyProperty.Register("BestSelling",
                typeof(List<BestSellingModel>),
                typeof(BestSaleContorl), new PropertyMetadata(OnBestSellChanged));

        public List<BestSellingModel> BestSelling
        {
            get { return (List<BestSellingModel>)GetValue(BestSellingProperty); }
            set { SetValue(BestSellingProperty, value); }
        }

        public static readonly DependencyProperty BestSaleContorlModelsProperty =
            DependencyProperty.Register("BestSaleContorlModels",
                typeof(List<BestSaleContorlModel>),
                typeof(BestSaleContorl));

        public List<BestSaleContorlModel> BestSaleContorlModels
        {
            get { return (List<BestSaleContorlModel>)GetValue(BestSaleContorlModelsProperty); }
            set { SetValue(BestSaleContorlModelsProperty, value); }
        }

        private static void OnBestSellChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BestSaleContorl).ValueChanged();
        }

        public BestSaleContorl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one display row per best seller, in list order, and numbers the rows from 1.
        /// </summary>
        void ValueChanged()
        {
            List<BestSaleContorlModel> model = new List<BestSaleContorlModel>();
            var sum = BestSelling?.Sum(x => x.Quantity) ?? 0;
            int i = 1;
            foreach (var best in BestSelling ?? new List<BestSellingModel>())
            {
                double percentage;
                string percentageText;
                // When all quantities add up to zero, every row shows 100% instead of dividing by
                // zero.
                if (sum == 0)
                {
                    percentage = 100;
                    percentageText = "100.00%";
                }
                else
                {
                    // Share of the total as a percentage, e.g. 3 of 12 gives 25, shown as
                    // "25.00%".
                    percentage = best.Quantity * 100 / sum;
                    percentageText = percentage.ToString("N2") + "%";
                }

                double proBarValue;
                // A nonzero share under 1%, e.g. 0.4, still draws a bar of 1 so it stays visible.
                // The text keeps the real value.
                if (percentage < 1 && percentage > 0)
                {
                     proBarValue = 1;
                }
                else
                {
                     proBarValue = percentage;
                }
                ImageSource imageSource;
                // Ranks 1 to 3 get numbered badge images NumBg1 to NumBg3, the rest share NumBg.
                // The pack URIs need these images as resources in the MiveDor.Cashier.UI
                // assembly.
                if (i < 4)
                { 
                    imageSource = new BitmapImage(new Uri($"pack://application:,,,/MiveDor.Cashier.UI;component/Images/DataReport/NumBg{i}@2x.png"));
                }
                else
                {
                    imageSource = new BitmapImage(new Uri($"pack://application:,,,/MiveDor.Cashier.UI;component/Images/DataReport/NumBg@2x.png"));
                }
                // Quantity is joined with the unit name as display text, e.g. 2 and "kg" give
                // "2kg". SqeText is the 1-based rank.
                model.Add(new BestSaleContorlModel
                {
                    ItemName = best.Name,
                    Quantity = best.Quantity + best.UnitName,
                    PercentageText = percentageText,
                    ProBarValue = proBarValue,
                    SqeText = i,
                    ImageSource = imageSource
                });
                i++;
            }

            // A new list is assigned so that bindings see a property change.
            BestSaleContorlModels = new List<BestSaleContorlModel>(model);
        }
    }

    public class BestSaleContorlModel
    {
        public ImageSource ImageSource { get; set; }
        public int SqeText { get; set; }
        public string ItemName { get; set; }
        public string PercentageText { get; set; }
        public string Quantity { get; set; }
        public double ProBarValue { get; set; }
    }

    public class BestSellingModel: INotifyPropertyChanged
    {
        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }
        private double quantity;
        public double Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Quantity)));
            }
        }
        private string unitName;
        public string UnitName
        {
            get => unitName;
            set
            {
                unitName = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UnitName)));
            }
        }

        /// <summary>
        /// Value equality: separate instances with the same Name, Quantity and UnitName are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var best = obj as BestSellingModel;
            return (best != null)
                && Name == best.Name
                && Quantity == best.Quantity
                && UnitName == best.UnitName;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
