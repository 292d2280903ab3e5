/*
 * A ListBox whose item containers are PosOrderItemBoxItem, so each row can look up named parts of
 * its template and becomes selected when its "bd" Border is clicked. The parts are fetched on
 * Loaded, after the template has been applied. Each lookup is skipped when its field is already
 * set, so a container that loads a second time does not add the click handler again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Product.Controls.Controls
{
    public class PosOrderItemBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PosOrderItemBoxItem();
        }
        /// <summary>
        /// Marking the feedback as handled stops WPF from shifting the window when a touch pan
        /// reaches the end of the list.
        /// </summary>
        protected override void OnManipulationBoundaryFeedback(System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
    public class PosOrderItemBoxItem : ListBoxItem
    {
        private TextBlock PART_PromotionInfo;
        private TextBlock PART_Name;
        public PosOrderItemBoxItem()
        {

            this.Loaded += PosOrderItemBoxItem_Loaded;

        }

        private void PosOrderItemBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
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
                    this.bd.MouseLeftButtonDown += Bd_MouseLeftButtonDown;
                }
            }
            if (this.PART_Trimit == null)
            {
                this.PART_Trimit = this.GetTemplateChild("PART_Trimit") as TextBlock;
            }

        }

        private void Bd_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting IsSelected on the container lets the parent ListBox update its own
            // selection, as a normal click would.
            this.IsSelected = true;
        }
        Border bd;
        private TextBlock PART_Index;
        private TextBlock PART_Trimit;
    }
}
