/*
 * Declares one attached bool flag, IsDisabled, which defaults to false and which any element can
 * carry for styles or code to read through GetIsDisabled.
 */
using System.Windows;

namespace Product.Controls.Attach
{
	/// <summary>
	/// 按钮元素
	/// </summary>
	public class ButtonElement
	{
		#region - IsDisabled 是否失效 -
		/// <summary>
		/// The getter unboxes straight to bool, which is valid because the default and every
		/// SetIsDisabled value are bools.
		/// </summary>
		public static readonly DependencyProperty IsDisabledProperty =
			DependencyProperty.RegisterAttached("IsDisabled", typeof(bool), typeof(ButtonElement), new PropertyMetadata(false));

		public static void SetIsDisabled(DependencyObject element, bool value)
		{
			element.SetValue(IsDisabledProperty, value);
		}

		public static bool GetIsDisabled(DependencyObject element)
		{
			return (bool)element.GetValue(IsDisabledProperty);
		}
		#endregion
	}
}
