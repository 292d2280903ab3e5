/*
 * Row that on Loaded finds its PART_EDIT button once and forwards each click to the static
 * EditProductAction, with the row as the argument.
 */
using System;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 商品查询ListBoxItem
    /// </summary>
    public class QueryProductItem : ListBoxItem
    {
        /// <summary>
        /// 编辑按钮
        /// </summary>
        private Button PART_EDIT;

        public QueryProductItem()
        {
            this.Loaded += QueryProductItem_Loaded;
        }

        private void QueryProductItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PART_EDIT == null)
            {
                PART_EDIT = this.GetTemplateChild("PART_EDIT") as Button;
                // A template without that button leaves the row with no edit click at all.
                if (PART_EDIT != null)
                {
                    PART_EDIT.Click += PART_EDIT_Click;
                }
            }
        }
        /// <summary>
        /// Static, so one callback serves every row; with none assigned, clicking edit does
        /// nothing.
        /// </summary>
        public static Action<QueryProductItem> EditProductAction;
        private void PART_EDIT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (EditProductAction != null)
            {
                EditProductAction(this);
            }
        }
    }
}
