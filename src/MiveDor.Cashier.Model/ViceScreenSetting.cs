/*
 * Bindable settings made up of an on/off switch, a timing value and a display option. Each setter
 * returns early on an equal value and otherwise calls OnPropertyChanged with its
 * ModelPropertyNames key.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 副屏设置
    /// </summary>
    public class ViceScreenSetting : BaseModel
    {
        /// <summary>
        /// 是否启用副屏
        /// </summary>
        private bool _IsEnableSencondView;
        public bool IsEnableSencondView
        {
            get { return this._IsEnableSencondView; }
            set
            {
                if (this._IsEnableSencondView == value) return;

                this._IsEnableSencondView = value;
                OnPropertyChanged(ModelPropertyNames.IsEnableSencondView);
            }
        }

        /// <summary>
        /// 轮播时间
        /// </summary>
        private string _ShufflingTime = "3";
        /// <summary>
        /// ShufflingTime defaults to "3" and stays text; the class does not parse it, so "0", "-1"
        /// or "x" are stored as given.
        /// </summary>
        public string ShufflingTime
        {
            get { return this._ShufflingTime; }
            set
            {
                // For strings, == compares contents ordinally, matching the string.Equals checks
                // in the other models.
                if (this._ShufflingTime == value) return;

                this._ShufflingTime = value;
                OnPropertyChanged(ModelPropertyNames.ShufflingTime);
            }
        }

        private bool _IsShowWeight;
        /// <summary>
        /// 是否显示规格重量
        /// </summary>
        public bool IsShowWeight
        {
            get { return this._IsShowWeight; }
            set
            {
                if (this._IsShowWeight == value) return;

                this._IsShowWeight = value;
                OnPropertyChanged(ModelPropertyNames.IsShowWeight);
            }
        }
    }
}
