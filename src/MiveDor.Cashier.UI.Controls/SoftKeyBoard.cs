/*
 * Builds an on-screen keyboard in code. Each caption in KeyRows becomes a button in a uniform
 * grid, and a click passes the button's Tag to CustomKeyboardHelper.HandleInput. The Tag is the
 * caption itself, except for the delete and clear keys, which map to KeyBoard_Event constants.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MiveDor.Cashier.UI.Resource.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 应用内输入键盘：数字、字母、删除、清空，按键写入当前获得焦点的输入框
    /// </summary>
    public class SoftKeyBoard : UserControl
    {
        private static readonly string[][] KeyRows =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" },
            new[] { "A", "S", "D", "F", "G", "H", "J", "K", "L", "." },
            new[] { "Z", "X", "C", "V", "B", "N", "M", "-", "删除", "清空" }
        };

        public SoftKeyBoard()
        {
            // The grid takes its size from the table: 4 rows by the first row's 10 columns. Every
            // row has 10 captions, so each key fills one cell in reading order.
            var grid = new UniformGrid { Rows = KeyRows.Length, Columns = KeyRows[0].Length };
            foreach (var row in KeyRows)
            {
                foreach (var caption in row)
                {
                    var button = new Button
                    {
                        Content = caption,
                        Tag = ToKey(caption),
                        // 按键不抢焦点，输入留在原来的输入框
                        Focusable = false,
                        Margin = new Thickness(2),
                        MinWidth = 48,
                        MinHeight = 40
                    };
                    button.Click += Button_Click;
                    grid.Children.Add(button);
                }
            }
            Content = grid;
        }

        private static string ToKey(string caption)
        {
            switch (caption)
            {
                case "删除":
                    return KeyBoard_Event.KeyDelete;
                case "清空":
                    return KeyBoard_Event.KeyClear;
                default:
                    return caption;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A missing sender or Tag reaches HandleInput as null.
            CustomKeyboardHelper.HandleInput((sender as Button)?.Tag as string);
        }
    }
}
