/*
 * A member registration form whose state is held in a RegisterMemberViewModel taken from
 * DataContext. Each load initializes that view model and resets the layout to the automatic card
 * number mode, with the physical card panel hidden. The physical card checkbox switches between
 * loading card media rules and restoring the default member level with a blank card number.
 * Picking a card media type reloads its rules through the view model.
 */
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Service.Sys;
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Model;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// RegisterMemberView.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterMemberView : UserControl
    {
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        public RegisterMemberView()
        {
            InitializeComponent();

            Loaded += RegisterMemberView_Loaded;
        }

        private void RegisterMemberView_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of another type skips initialization, but the layout reset below still
            // runs.
            var context = DataContext as RegisterMemberViewModel;
            if (context != null)
            {
                // 焦点，入参初始化
                context.InitRegisterMember();
            }

            // Every load returns to automatic numbering: the physical card panel is hidden and the
            // placeholder says the number is generated when left empty.
            entityCardPanel.Visibility = Visibility.Hidden;
            cardNo.WateContent = "不手动输入则自动生成";
            vipCardNoPanel.Margin = new Thickness(0, 0, 0, 0);
            vipNamePanel.Margin = new Thickness(0, 0, 0, 0);
        }
        private void scroll_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the scroll viewer from jumping to whichever child
            // takes focus.
            e.Handled = true;
        }

        private void entityCard_Click(object sender, RoutedEventArgs e)
        {
            var context = DataContext as RegisterMemberViewModel;
            if ((sender as CheckBox).IsChecked.Value)
            {
                // Checking clears the auto-number hint and loads the current card media's number
                // rules.
                context.EntityCardCheck();
                cardNo.WateContent = "";
                context.InitCardMediaInfo();
            }
            else
            { 
                // Unchecking picks the level flagged as default, falls back to the first level,
                // and stays null only if the list is empty.
                context.SelectedMemberLevel = context.MemberLevels.FirstOrDefault(o=>o.defaultFlag);

                if (context.SelectedMemberLevel == null)
                {
                    context.SelectedMemberLevel = context.MemberLevels.FirstOrDefault();
                }
                context.IsChecckEntity = false;
                // Clearing the card number makes the empty-means-generated hint true again.
                context.SaveMemberModel.cardNo = string.Empty;
                cardNo.WateContent = "不手动输入则自动生成";
            }
        }

        private void CardMedia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //卡号为空时，输入卡号校验规则带出
            if (!string.IsNullOrEmpty(CardMedia.Text))
            {
                var context = DataContext as RegisterMemberViewModel;
                CardMedia.Text = CardMedia.SelectedItem.ToStringEx();
                context.InitCardMediaInfo();
                cardNo.WateContent = "";
            }

        }
    }
}
