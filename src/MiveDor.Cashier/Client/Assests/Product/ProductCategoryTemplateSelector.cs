/*
 * Chooses a WPF data template for product category items: categories of AI type get the AI button
 * template, other categories get the icon/colour/text radio button template, and items that are
 * not category DTOs go to the base selector. Both templates must be assigned through the public
 * properties before selection runs.
 */
using MiveDor.Cashier.Dtos.Product;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Assests.Product
{
    public class ProductCategoryTemplateSelector : DataTemplateSelector
    {
        private DataTemplate iconTxtRadioButtonTemplate;
        private DataTemplate aiButtonTemplate;

        public DataTemplate IocnColorTxtRadioButtonT { get => iconTxtRadioButtonTemplate; set => iconTxtRadioButtonTemplate = value; }
        public DataTemplate AIButtonTemplate { get => aiButtonTemplate; set => aiButtonTemplate = value; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Starting with the radio button template means an enum value that matches neither
            // branch still gets it.
            DataTemplate template = IocnColorTxtRadioButtonT;
            if (item is PosProductCategoryDto productCategoryDto)
            {
                if (productCategoryDto.ProductEnumType == ProductEnumType.Normal)
                {
                    template = IocnColorTxtRadioButtonT;
                }
                else if (productCategoryDto.ProductEnumType == ProductEnumType.AI)
                {
                    template = AIButtonTemplate;
                }
                return template;
            }
            // The base DataTemplateSelector returns null, so WPF falls back to its own default
            // template lookup for these items.
            return base.SelectTemplate(item, container);
        }
    }
}
