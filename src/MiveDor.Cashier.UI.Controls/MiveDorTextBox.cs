/*
 * Provides two text box types that both expose an OverMaxAction callback through ITextBoxCallback.
 * MiveDorTextBox adds nothing else to the WPF TextBox. HcMiveDorTextBox extends the HandyControl
 * TextBox and applies that library's TextBoxExtendBaseStyle when it is constructed.
 */
using MiveDor.Cashier.UI.Controls.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Interactivity;

namespace MiveDor.Cashier.UI.Controls
{
    public class MiveDorTextBox : System.Windows.Controls.TextBox, ITextBoxCallback
    {
        private Action overMaxAction;

        public Action OverMaxAction
        {
            get { return overMaxAction; }
            set { overMaxAction = value; }
        }

        public MiveDorTextBox() : base()
        {
        }
    }

    public class HcMiveDorTextBox : HandyControl.Controls.TextBox, ITextBoxCallback
    {
        private Action overMaxAction;

        public Action OverMaxAction
        {
            get { return overMaxAction; }
            set { overMaxAction = value; }
        }

        /// <summary>
        /// The style is read by key from a dictionary loaded by pack URI from the HandyControl
        /// assembly. If the key is absent, the indexer yields null and Style ends up null.
        /// </summary>
        public HcMiveDorTextBox()
        {
            var res = new System.Windows.ResourceDictionary();
            res.Source = new Uri("pack://application:,,,/HandyControl;component/Themes/SkinDefault.xaml");
            res.Source = new Uri("pack://application:,,,/HandyControl;component/Themes/Theme.xaml");
            this.Style = (System.Windows.Style)res["TextBoxExtendBaseStyle"];
        }
    }
}
