using System.Windows;
using System.Windows.Controls;

namespace Product.Controls.Controls
{
    /// <summary>
    /// Column header button of a sortable list. A click moves SortDirection on (None, Asc, Desc,
    /// then None again) before Command runs, so the command reads the new direction.
    /// </summary>
    public class SortButton : Button
    {
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register(nameof(SortDirection), typeof(SortDirection), typeof(SortButton),
                new FrameworkPropertyMetadata(SortDirection.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SortDirection SortDirection
        {
            get { return (SortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }

        protected override void OnClick()
        {
            switch (SortDirection)
            {
                case SortDirection.None:
                    SortDirection = SortDirection.Asc;
                    break;
                case SortDirection.Asc:
                    SortDirection = SortDirection.Desc;
                    break;
                default:
                    SortDirection = SortDirection.None;
                    break;
            }
            base.OnClick();
        }
    }
}
