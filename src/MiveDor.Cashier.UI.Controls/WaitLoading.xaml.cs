/*
 * User control whose code-behind only loads its XAML, adding no properties or behavior.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class WaitLoading : UserControl
    {
        #region Constructors

        public WaitLoading()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
