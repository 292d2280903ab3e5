/*
 * Picks a single text file through a Windows Forms open dialog and passes its path to
 * ImportProductViewModel.ChoiceDocument for processing. The view model is taken from the data
 * context on Loaded, so selecting a file relies on that having run first. A second button opens
 * the last chosen path.
 */
using MiveDor.Cashier.Client.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ImportProductView.xaml 的交互逻辑
    /// </summary>
    public partial class ImportProductView
    {
        ImportProductViewModel productViewModel = null;
        /// <summary>
        /// Cleared at the start of each selection and left empty if the dialog is cancelled, in
        /// which case PosTextButton_Click does nothing.
        /// </summary>
        string path = "";
        public ImportProductView()
        {
            InitializeComponent();
            this.Loaded += ImportProductView_Loaded;
        }

        private void ImportProductView_Loaded(object sender, RoutedEventArgs e)
        {
            productViewModel = this.DataContext as ImportProductViewModel;
        }

        private void selectDocument_Click(object sender, RoutedEventArgs e)
        {
            //选择文件
            path = string.Empty;
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Files (*.*)|*.Txt";
            dialog.Multiselect = false;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = dialog.FileName;
                // The suffix test is case-sensitive. The path is stored before this check, so
                // PosTextButton_Click can still open a rejected file.
                if (!dialog.FileName.EndsWith(".txt"))
                {
                    MiveDor.Cashier.Common.Toast.Toast.Show("当前只支持txt文档,请确认!");
                    return;
                }
                this.txtPath.Text = path;
                if (!string.IsNullOrEmpty(txtPath.Text))
                {
                    //处理文档信息
                    productViewModel.ChoiceDocument(txtPath.Text);
                }
                // When ChoiceDocument leaves NoSucessCount at 0, DialogResult is set to true and
                // the dialog ends as succeeded.
                if (productViewModel.NoSucessCount==0)
                {
                    DialogResult = true;
                }
            }
        }

        private void PosTextButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(path))
            {
                Process.Start(path);
            }
        }
    }
}
