/*
 * Row that on Loaded caches five template parts by name, four text blocks and a border named "bd",
 * and makes a left press on that border select the row at once.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// POSORDERITEM
    /// </summary>
    public class PosOrderItemBoxItem : ListBoxItem
    {
        private TextBlock PART_PromotionInfo;
        private TextBlock PART_Name;
        private Border bd;
        private TextBlock PART_Index;
        private TextBlock PART_Trimit;

        public PosOrderItemBoxItem()
        {
            this.Loaded += PosOrderItemBoxItem_Loaded;
        }

        private void PosOrderItemBoxItem_Loaded(object sender, RoutedEventArgs e)
        {

            // Each lookup is skipped once its field is set, so repeated Loaded events neither
            // search again nor stack handlers.
            if (this.PART_Name == null)
            {
                this.PART_Name = this.GetTemplateChild("PART_Name") as TextBlock;
            }

            if (this.PART_PromotionInfo == null)
            {
                this.PART_PromotionInfo = this.GetTemplateChild("PART_PromotionInfo") as TextBlock;
            }
            if (this.PART_Index == null)
            {
                this.PART_Index = this.GetTemplateChild("PART_Index") as TextBlock;
            }

            if (this.bd == null)
            {
                this.bd = this.GetTemplateChild("bd") as Border;
                if (this.bd != null)
                {
                    // Wired only here, inside the null guard, so the border carries one handler.
                    this.bd.MouseLeftButtonDown += Bd_MouseLeftButtonDown;
                }
            }

            if (this.PART_Trimit == null)
            {
                this.PART_Trimit = this.GetTemplateChild("PART_Trimit") as TextBlock;
            }
        }


        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting on button down, through IsSelected, lets a single press pick the row; in a
            // single-selection list this also deselects the previous row.
            this.IsSelected = true;
        }
    }
}
