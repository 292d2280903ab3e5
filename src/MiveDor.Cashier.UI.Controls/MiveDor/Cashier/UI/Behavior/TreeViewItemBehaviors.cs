/*
 * Moves a single highlight between TreeViewItems, across all trees, as each item's attached
 * ShowBackground flag turns on and off. A static list shared by every item records the flagged
 * items, with index 0 being the one painted in MouseTouchBrush. Turning the flag on paints the
 * item and makes the old first item transparent, unless the item is already first or is the Parent
 * of the last-listed item. Turning it off removes the item and, if it was first, paints the new
 * first item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Behavior
{
    public class TreeViewItemBehaviors
    {
        /// <summary>
        /// Default white. It is read from whichever item's flag is changing.
        /// </summary>
        public static readonly DependencyProperty MouseTouchBrushProperty = DependencyProperty.RegisterAttached(
            "MouseTouchBrush", typeof(Brush), typeof(TreeViewItemBehaviors), new PropertyMetadata(Brushes.White, null)
        );

        //获取值方法
        public static Brush GetMouseTouchBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseTouchBrushProperty);
        }

        //设置值方法
        public static void SetMouseTouchBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseTouchBrushProperty, value);
        }

        //是否显示背景
        public static readonly DependencyProperty ShowBackgroundProperty = DependencyProperty.RegisterAttached(
                   "ShowBackground", typeof(bool), typeof(TreeViewItemBehaviors), new PropertyMetadata(OnShowBackground)
        );
        //获取值方法
        public static bool GetShowBackground(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowBackgroundProperty);
        }
        //设置值方法
        public static void SetShowBackground(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowBackgroundProperty, value);
        }

        /// <summary>
        /// Index 0 is the highlighted item. Items stay in this list until their ShowBackground
        /// turns false.
        /// </summary>
        static List<TreeViewItem> _LastItems = new List<TreeViewItem>();
        private static void OnShowBackground(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TreeViewItems whose Background is a SolidColorBrush are handled; a change on
            // any other element is ignored.
            if (d is TreeViewItem t && (e.NewValue is bool) && t.Background is SolidColorBrush)
            {
                if ((bool)e.NewValue)
                {
                    // On the first highlight, the item is painted and then appended below,
                    // becoming index 0.
                    if (_LastItems.Count == 0)
                    {
                        t.Background = GetMouseTouchBrush(d);
                    }
                    else if (_LastItems.Last().Parent != t && t != _LastItems[0])
                    {
                        // For example, with list [A], turning B on makes A transparent, paints B
                        // and gives [B, A]. When neither condition holds, nothing is repainted,
                        // but the item is still appended if absent.
                        _LastItems[0].Background = new SolidColorBrush(Colors.Transparent);
                        t.Background = GetMouseTouchBrush(d);
                        _LastItems.Insert(0, t);
                    }

                    if (!_LastItems.Contains(t))
                    {
                        _LastItems.Add(t);
                    }
                }
                else
                {
                    // A cleared item leaves the list. If it was highlighted, the highlight passes
                    // to the new first item.
                    if (_LastItems.FirstOrDefault() == t)
                    {
                        t.Background = new SolidColorBrush(Colors.Transparent);
                        _LastItems.Remove(t);
                        if (_LastItems.Count > 0)
                        {
                            // The brush is taken from the cleared item d, not from the item that
                            // now receives it.
                            _LastItems[0].Background = GetMouseTouchBrush(d);
                        }
                    }
                    else
                    {
                        _LastItems.Remove(t);
                    }
                }
            }
        }
    }
}
