/*
 * Code-behind for QueueNumberView, whose constructor only loads its XAML.
 */
namespace MiveDor.Cashier.Client.Views
{
    public partial class QueueNumberView
    {
        public QueueNumberView()
        {
            InitializeComponent();
        }
    }
}
