/*
 * A user control whose only added behaviour is detaching the Prism region manager from
 * KeyboardRegionHost when the view unloads.
 */
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace Product.Main.Views.Pack;

/// <summary>
/// SelectedGoodsView.xaml 的交互逻辑
/// </summary>
public partial class SelectedGoodsView : UserControl
{
    public SelectedGoodsView()
    {
        InitializeComponent();
        // The handler stays subscribed, so it runs on every unload.
        Unloaded += SelectedGoodsView_Unloaded;
    }

    private void SelectedGoodsView_Unloaded(object sender, RoutedEventArgs e)
    {
        RegionManager.SetRegionManager(KeyboardRegionHost, null);
    }
}
