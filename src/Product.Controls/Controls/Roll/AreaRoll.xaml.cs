/*
 * User control that exposes the Province, City and Area lists, and the chosen entry of each, as
 * dependency properties so they can take bindings. None of these properties has a default, a
 * coercion or a change callback. Choosing a province therefore does not refill City or clear
 * SelectedCity here, and any such linking must come from whatever sets or binds these properties.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Product.Controls.Controls.Roll
{
    /// <summary>
    /// AreaRoll.xaml 的交互逻辑
    /// </summary>
    public partial class AreaRoll : UserControl
    {
        public AreaRoll()
        {
            InitializeComponent();
        }

        public List<string> Province
        {
            get { return (List<string>)this.GetValue(ProvinceProperty); }
            set { this.SetValue(ProvinceProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is null. Only assigning a different List
        /// raises a property change; adding items to the same List instance does not.
        /// </summary>
        public static readonly DependencyProperty ProvinceProperty =
            DependencyProperty.Register("Province", typeof(List<string>), typeof(AreaRoll));

        /// <summary>
        /// Null until it is set. The control does not check that this value is one of the entries
        /// in Province.
        /// </summary>
        public string SelectedProvince
        {
            get { return (string)this.GetValue(SelectedProvinceProperty); }
            set { this.SetValue(SelectedProvinceProperty, value); }
        }

        public static readonly DependencyProperty SelectedProvinceProperty =
            DependencyProperty.Register("SelectedProvince", typeof(string), typeof(AreaRoll));

        public List<string> City
        {
            get { return (List<string>)this.GetValue(CityProperty); }
            set { this.SetValue(CityProperty, value); }
        }

        public static readonly DependencyProperty CityProperty =
            DependencyProperty.Register("City", typeof(List<string>), typeof(AreaRoll));

        public string SelectedCity
        {
            get { return (string)this.GetValue(SelectedCityProperty); }
            set { this.SetValue(SelectedCityProperty, value); }
        }

        public static readonly DependencyProperty SelectedCityProperty =
            DependencyProperty.Register("SelectedCity", typeof(string), typeof(AreaRoll));

        public List<string> Area
        {
            get { return (List<string>)this.GetValue(AreaProperty); }
            set { this.SetValue(AreaProperty, value); }
        }

        public static readonly DependencyProperty AreaProperty =
            DependencyProperty.Register("Area", typeof(List<string>), typeof(AreaRoll));

        public string SelectedArea
        {
            get { return (string)this.GetValue(SelectedAreaProperty); }
            set { this.SetValue(SelectedAreaProperty, value); }
        }

        public static readonly DependencyProperty SelectedAreaProperty =
            DependencyProperty.Register("SelectedArea", typeof(string), typeof(AreaRoll));
    }
}
