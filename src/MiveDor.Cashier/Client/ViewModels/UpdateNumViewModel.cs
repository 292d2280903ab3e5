/*
 * Backs a quantity-editing dialog whose text box holds a number that increment and decrement
 * commands change through the TextBoxContent setter, which notifies the IsAddEnable and
 * IsReduceEnable bindings. LoadedCmd focuses the box when the view loads.
 */
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class UpdateNumViewModel : MiveDorViewModelBase
    {
        public UpdateNumViewModel() : base(null)
        {
        }

        private string textboxContent;
        public string TextBoxContent
        {
            get { return textboxContent; }
            set
            {
                // Ordinal comparison ends early for an unchanged value, so the two extra
                // notifications below fire only on a real change.
                if (string.Equals(textboxContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref textboxContent, value);
                OnPropertyChanged("IsAddEnable");
                OnPropertyChanged("IsReduceEnable");
            }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref title, value);
            }
        }

        /// <summary>
        /// Each read of this property builds a new command instance. The text is read as a decimal
        /// before adding, so "3" becomes "4".
        /// </summary>
        public DelegateCommand AddCommand => new DelegateCommand(() =>
        {
            TextBoxContent = (TextBoxContent.ToDecimal(0) + 1).ToString();
        });

        public DelegateCommand ReduceCommand => new DelegateCommand(() =>
        {
            // The decrement only happens above 1, so "2" becomes "1", "1" stays "1", and "1.5"
            // becomes "0.5".
            if (TextBoxContent.ToDecimal(0) > 1)
            {
                TextBoxContent = (TextBoxContent.ToDecimal(0) - 1).ToString();
            }
        });

        public DelegateCommand<object> LoadedCmd => new DelegateCommand<object>((o) =>
        {
            var textBox = o as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                // Puts the caret after the last character with nothing selected. A null or
                // non-TextBox argument does nothing.
                textBox.Select(textBox.Text.Length, 0);
            }
        });
    }
}
