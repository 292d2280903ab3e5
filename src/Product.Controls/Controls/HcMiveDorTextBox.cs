/*
 * A HandyControl TextBox that carries an OverMaxAction delegate for ITextBoxCallback and applies
 * HandyControl's TextBoxExtendBaseStyle itself. The theme and default skin dictionaries are loaded
 * once in static fields and shared. Each constructor merges them into a fresh dictionary, so the
 * style key is looked up there rather than in application resources.
 */
using System;
using System.Windows;

namespace Product.Controls.Controls
{
    public class HcMiveDorTextBox : HandyControl.Controls.TextBox, ITextBoxCallback
    {
        private System.Action overMaxAction;
        public System.Action OverMaxAction { get => overMaxAction; set => overMaxAction = value; }
        private static readonly ResourceDictionary _handyControlResources = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/HandyControl;component/Themes/Theme.xaml")
        };
        private static readonly ResourceDictionary _handyControSkinDefault = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/HandyControl;component/Themes/SkinDefault.xaml")
        };

        public HcMiveDorTextBox()
        {
            var resourceDictionary = new ResourceDictionary();
            resourceDictionary.MergedDictionaries.Add(_handyControlResources);
            resourceDictionary.MergedDictionaries.Add(_handyControSkinDefault);
            Style = (Style)resourceDictionary["TextBoxExtendBaseStyle"];
        }
    }
}
