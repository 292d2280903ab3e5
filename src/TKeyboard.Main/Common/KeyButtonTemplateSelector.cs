/*
 * Picks a key button's DataTemplate from the KeyType of a KeyModel item. Each handled key type
 * maps to one template property set in XAML. Items that are not KeyModel go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using TKeyboard.Main.Enum;
using TKeyboard.Main.Model;

namespace TKeyboard.Main.Common
{
    public class KeyButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalKeyTemplate { get; set; }
        public DataTemplate ConfirmKeyTemplate { get; set; }
        public DataTemplate BackspaceKeyTemplate { get; set; }
        public DataTemplate GotoUpperKeyTemplate { get; set; }
        public DataTemplate GotoLowerKeyTemplate { get; set; }
        public DataTemplate CnEnKeyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Acts as the fallback for key types with no case below, such as LowerLetter or
            // Number, which both end up with NormalKeyTemplate.
            var template = NormalKeyTemplate;
            if (item is KeyModel model)
            {
                switch (model.KeyType)
                {
                    case KeyType.Normal:
                        return NormalKeyTemplate;
                    case KeyType.ConfirmKey:
                        return ConfirmKeyTemplate;
                    case KeyType.Backspace:
                        return BackspaceKeyTemplate;
                    case KeyType.ToUpper:
                        return GotoUpperKeyTemplate;
                    case KeyType.ToLower:
                        return GotoLowerKeyTemplate;
                    case KeyType.CnEn:
                        return CnEnKeyTemplate;
                    default:
                        return template;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
