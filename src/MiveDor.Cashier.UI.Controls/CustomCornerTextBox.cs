/*
 * TextBox that cuts its text down to MaxLengh characters after every change and exposes a Content
 * string and a corner radius as dependency properties. The limit is enforced in a TextChanged
 * handler attached in the constructor, not by TextBox's own MaxLength.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
   public class CustomCornerTextBox:TextBox
    {
        public CustomCornerTextBox()
        {
            this.TextChanged += CustomCornerTextBox_TextChanged;
        }

        /// <summary>
        /// Assigning the shortened Text raises TextChanged again; on that second pass the length
        /// fits and nothing changes. Example with MaxLengh 2: typing 'abc' leaves 'ab'. Math.Max
        /// keeps the Substring length from going negative.
        /// </summary>
        private void CustomCornerTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.Text.Length>MaxLengh)
            {
                this.Text = this.Text.Substring(0, Math.Max(0, MaxLengh));
            }
        }


        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public CornerRadius TextBoxCornerRadius
        {
            get { return (CornerRadius)GetValue(TextBoxCornerRadiusProperty); }
            set { SetValue(TextBoxCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Plain CLR property with a default of 2. It is separate from TextBox.MaxLength and cannot
        /// be bound or styled.
        /// </summary>
        public int MaxLengh
        {
            get; set;
        } = 2;


        /// <summary>
        /// Defaults to an empty string; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(string),
          typeof(CustomCornerTextBox), new PropertyMetadata(""));

        public static readonly DependencyProperty TextBoxCornerRadiusProperty = DependencyProperty.Register("TextBoxCornerRadius", typeof(CornerRadius),
          typeof(CustomCornerTextBox), new PropertyMetadata(new CornerRadius(4)));

    }
}
