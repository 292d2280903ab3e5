/*
 * Bindable unit-name holder: UniName starts as "斤" and raises PropertyChanged only when the new
 * text differs ordinally. ProductShowInfo holds two separate instances of it.
 */
using System;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Infrastructure.Model
{
    public class WeightUnitModel : BaseModel
    {
        /// <summary>
        /// 单位名称
        /// </summary>
        private string uniName = "斤";

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UniName
        {
            get { return uniName; }
            set
            {
                if (string.Equals(uniName, value, StringComparison.Ordinal)) return;
                uniName = value;
                OnPropertyChanged(nameof(UniName));
            }
        }
    }
}
