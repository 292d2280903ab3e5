/*
 * Bindable product record with category, barcode, brand, origin, price, spec, unit, name parts,
 * image and a border flag. It implements INotifyPropertyChanged itself rather than deriving from
 * BindableBase. Every setter compares the incoming value with the field and returns on a match;
 * otherwise it stores the value and raises PropertyChanged with the property's name through
 * OnPropertyChanged. Strings compare ordinally, so a change in letter case counts as a change. The
 * nullable ids use lifted equality, so null over null is no change.
 */
using Product.Infrastructure.Extensions;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Dtos;
using System;
using System.ComponentModel;

namespace Product.Model
{
    public class CloudProductModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until a view subscribes, hence the null-conditional invoke below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes ready-made event args; each setter builds them with nameof, so the raised name
        /// follows a rename of the property.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// 分类
        /// </summary>
        private string category;
        public string Category {
            get { return category; }
            set
            {
                if (string.Equals(category, value, StringComparison.Ordinal))
                {
                    return;
                }
                category = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Category)));
            }
        }

        /// <summary>
        /// 条形码
        /// </summary>
        private string barcode;
        public string Barcode {
            get { return barcode; }
            set
            {
                if (string.Equals(barcode, value, StringComparison.Ordinal))
                {
                    return;
                }
                barcode = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Barcode)));
            }
        }

        /// <summary>
        /// 品牌id
        /// </summary>
        private long? brandId;
        /// <summary>
        /// Null means no brand id; setting null over null raises nothing.
        /// </summary>
        public long? BrandId {
            get { return brandId; }
            set
            {
                if (brandId == value)
                {
                    return;
                }
                brandId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BrandId)));
            }
        }

        /// <summary>
        /// 品牌名称
        /// </summary>
        private string brandName;
        public string BrandName { get { return brandName; }
            set
            {
                if (string.Equals(brandName, value, StringComparison.Ordinal))
                {
                    return;
                }
                brandName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BrandName)));
            }
        }

        /// <summary>
        /// 产地
        /// </summary>
        private string madeIn;
        public string MadeIn { get { return madeIn; }
            set
            {
                if (string.Equals(madeIn, value, StringComparison.Ordinal))
                {
                    return;
                }
                madeIn = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MadeIn)));
            }
        }

        /// <summary>
        /// 参考零售价，
        /// </summary>
        private string price;
        /// <summary>
        /// Price is kept as text, so any parsing to a number is left to the caller.
        /// </summary>
        public string Price { get { return price; }
            set
            {
                if (string.Equals(price, value, StringComparison.Ordinal))
                {
                    return;
                }
                price = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Price)));
            }
        }

        private string spec;
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get { return spec; }
            set
            {
                if (string.Equals(spec, value, StringComparison.Ordinal))
                {
                    return;
                }
                spec = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Spec)));
            }
        }

        /// <summary>
        /// Unit is held both as an id and as a name. The two setters are independent, so a caller
        /// must set both to keep them consistent.
        /// </summary>
        private long? unitId;
        /// <summary>
        /// 单位ID
        /// </summary>
        public long? UnitId { get { return unitId; }
            set
            {
                if (unitId == value)
                {
                    return;
                }
                unitId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UnitId)));
            }
        }

        private string unitName;
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get { return unitName; }
            set
            {
                if (string.Equals(unitName, value, StringComparison.Ordinal))
                {
                    return;
                }
                unitName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UnitName)));
            }
        }

        private string name;
        public string Name { get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        private string firstName;
        /// <summary>
        /// FirstName, MidName and LastName are separate bindable strings; nothing here combines
        /// them into Name or keeps them in step with it.
        /// </summary>
        public string FirstName { get { return firstName; }
            set
            {
                if (string.Equals(firstName, value, StringComparison.Ordinal))
                {
                    return;
                }
                firstName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FirstName)));
            }
        }

        private string midName;
        public string MidName { get { return midName; }
            set
            {
                if (string.Equals(midName, value, StringComparison.Ordinal))
                {
                    return;
                }
                midName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MidName)));
            }
        }

        private string lastName;
        public string LastName { get { return lastName; }
            set
            {
                if (string.Equals(lastName, value, StringComparison.Ordinal))
                {
                    return;
                }
                lastName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LastName)));
            }
        }


        private string goodsBitmapImage;
        public string GoodsBitmapImage { get { return goodsBitmapImage; }
            set
            {
                if (string.Equals(goodsBitmapImage, value, StringComparison.Ordinal))
                {
                    return;
                }
                goodsBitmapImage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GoodsBitmapImage)));
            }
        }

        private bool border;
        /// <summary>
        /// Bindable flag for the view's border; it carries no other logic.
        /// </summary>
        public bool Border { get { return border; }
            set
            {
                if (border == value)
                {
                    return;
                }
                border = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Border)));
            }
        }
    }
}
