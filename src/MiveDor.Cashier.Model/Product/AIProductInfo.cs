/*
 * Bindable product entry with a name, an image reference, ids, codes and a learn count. Prism's
 * SetProperty raises change notifications, and Learn keeps a string copy in ShowLearn for display.
 */
using Prism.Mvvm;

namespace MiveDor.Cashier.Model.Product
{
    public class AIProductInfo : BindableBase
    {
        private string name;
        private string goodsBitmapImage;
        private long id;
        private long specId;
        private int learn;
        private string showlearn;
        private string barCode;
        private string steelyardCode;

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public string GoodsBitmapImage
        {
            get { return goodsBitmapImage; }
            set { SetProperty(ref goodsBitmapImage, value); }
        }

        public long Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
        public long SpecId
        {
            get { return specId; }
            set { SetProperty(ref specId, value); }
        }

        public int Learn
        {
            get { return learn; }
            set
            {
                // Both assignments are skipped when the count is unchanged. Fields start at 0 and
                // null, so setting Learn to 0 on a fresh object leaves ShowLearn null, while
                // setting it to 3 makes ShowLearn "3".
                if (learn == value)
                {
                    return;
                }
                SetProperty(ref learn, value);
                // Only this setter keeps the two in step; assigning ShowLearn directly leaves
                // Learn unchanged.
                ShowLearn = value.ToString();
            }
        }

        public string ShowLearn
        {
            get { return showlearn; }
            set { SetProperty(ref showlearn, value); }
        }

        public string BarCode
        {
            get { return barCode; }
            set { SetProperty(ref barCode, value); }
        }

        public string SteelyardCode
        {
            get { return steelyardCode; }
            set { SetProperty(ref steelyardCode, value); }
        }
    }
}
