/*
 * Message box window whose code-behind does nothing beyond loading its XAML.
 */
using System.Windows;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class MiveDorMessageBoxWindow : XWindow
    {
        #region Constructors

        public MiveDorMessageBoxWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
