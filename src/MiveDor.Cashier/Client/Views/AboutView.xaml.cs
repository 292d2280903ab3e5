/*
 * Shows an about page whose company name, website, phone and introduction are held in four
 * dependency properties on the view itself. The constructor sets the DataContext to the
 * SettingViewModel from the global container and hooks Loaded. On load, if the app runs as OEM and
 * the OEM service returns info, all four values come from that info. Otherwise fixed default text
 * is used.
 */
using System.Windows;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.OEM;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.OEM;

namespace MiveDor.Cashier.Client.Views
{
  /// <summary>
  /// 关于我们
  /// </summary>
  public partial class AboutView
  {
    /// <summary>
    /// Registered without metadata, so each property stays null until LoadData assigns it.
    /// </summary>
    public static readonly DependencyProperty CompanyNameProperty =
        DependencyProperty.Register("CompanyName", typeof(string), typeof(AboutView));
    
    public static readonly DependencyProperty CompanyWebsiteProperty =
        DependencyProperty.Register("CompanyWebsite", typeof(string), typeof(AboutView));

    public static readonly DependencyProperty CompanyPhoneProperty =
        DependencyProperty.Register("CompanyPhone", typeof(string), typeof(AboutView));

    public static readonly DependencyProperty CompanyIntroProperty =
        DependencyProperty.Register("CompanyIntro", typeof(string), typeof(AboutView));

    public string CompanyName
    {
      get => (string)this.GetValue(AboutView.CompanyNameProperty);
      set => this.SetValue(AboutView.CompanyNameProperty, value);
    }

    public string CompanyWebsite
    {
      get => (string)this.GetValue(AboutView.CompanyWebsiteProperty);
      set => this.SetValue(AboutView.CompanyWebsiteProperty, value);
    }

    public string CompanyPhone
    {
      get => (string)this.GetValue(AboutView.CompanyPhoneProperty);
      set => this.SetValue(AboutView.CompanyPhoneProperty, value);
    }

    public string CompanyIntro
    {
      get => (string)this.GetValue(AboutView.CompanyIntroProperty);
      set => this.SetValue(AboutView.CompanyIntroProperty, value);
    }
    //获取配置文件
    private readonly OemService _oemService = new OemService();

    public AboutView()
    {
      this.InitializeComponent();
      this.DataContext = GlobalContainer.Resolve<SettingViewModel>();
      // Loaded can fire each time the view re-enters the visual tree, so the values are reloaded
      // every time.
      this.Loaded += new RoutedEventHandler(this.AboutView_Loaded);
    }
    private void AboutView_Loaded(object sender, RoutedEventArgs e)
    {
      LoadData();
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadData()
    {
      //使用当前oem配置信息
      OemInfo oem;
      // Short-circuit means GetOemInfo is only called when IsOem is true. A null result falls to
      // the defaults, so all four values always come from one source and are never mixed.
      if (AppUtils.IsOem && ((oem = _oemService.GetOemInfo()) != null))
      {
        CompanyName = oem.companyName;
        CompanyPhone = oem.indexRightServiceConsultationPhone;
        CompanyWebsite = oem.webUrl;
        CompanyIntro = oem.briefIntroduction;
      }
      else
      {
        //没有oem配置信息则使用默认
        CompanyName = "示例科技";
        CompanyPhone = "400-000-0000";
        CompanyWebsite = "www.paydemo.example";
        CompanyIntro = "示例支付是国内最早从事聚合支付技术研发和应用的高新技术企业之一,\r\n也是国内领先的商户数字化经营运营商，为数十个行业提供数字化支付、数字化经营、数字化营销等解决方案";
      }
    }
  }
}
