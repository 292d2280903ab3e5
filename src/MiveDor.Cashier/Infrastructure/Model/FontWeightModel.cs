/*
 * Bindable pair describing a font-size option: a FontSize code with a fixed default and a ShowName
 * label that starts null. Both setters compare ordinally, case included, and return early on equal
 * text, so PropertyChanged fires only on a real change. Writing null over null raises nothing.
 */
using System;
using Prism.Mvvm;

namespace MiveDor.Cashier.Infrastructure.Model
{
    public class FontWeightModel : BaseModel
    {
        /// <summary>
        /// 展示大小
        /// </summary>
        private string fontsize = "Nomal";

        /// <summary>
        /// 展示字体大小
        /// </summary>
        public string FontSize
        {
            get { return fontsize; }
            set
            {
                if (string.Equals(fontsize, value, StringComparison.Ordinal)) return;
                fontsize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        /// <summary>
        /// 展示名称
        /// </summary>
        private string showName;
        /// <summary>
        /// 展示名称
        /// </summary>

        public string ShowName
        {
            get { return showName; }
            set
            {
                if (string.Equals(showName, value, StringComparison.Ordinal)) return;
                showName = value;
                OnPropertyChanged(nameof(ShowName));
            }
        }
    }
}
