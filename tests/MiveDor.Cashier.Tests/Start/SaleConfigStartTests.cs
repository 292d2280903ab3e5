using System;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Setting;
using Xunit;

namespace MiveDor.Cashier.Tests.Start
{
    /// <summary>
    /// Job 1: the sale settings saved before a restart are the sale config from the start on
    /// (Pos.Start, run by App.CreateShell before the login screen reads the keyboard mode).
    /// Pos.Start itself also reads the machine's hardware (LocalInfo.Init), so the test calls the
    /// sale config's part of it.
    /// </summary>
    [Collection("Program")]
    public class SaleConfigStartTests : IDisposable
    {
        private readonly SaleConfig _saleConfig = GlobalObject.SaleConfig;

        public void Dispose()
        {
            new DictionaryService().DeleteByKey("payParament");
            GlobalObject.SaleConfig = _saleConfig;
        }

        [Fact]
        public void A_saved_sale_setting_is_read_back_into_the_sale_config_at_start()
        {
            // saved as the settings page saves it (SettingViewModel.SaveSaleConfig)
            var settings = new PosSettingService();
            var config = settings.GetSaleConfig();
            config.KeyboardMode = "1";
            config.BusinessVersion = BusinessVersion.Fresh;
            settings.SaveSaleConfig(config);
            // the restart: the program's default until the saved one is read
            GlobalObject.SaleConfig = new SaleConfig();

            Pos.Instance.LoadSaleConfig();

            Assert.Equal("1", GlobalObject.SaleConfig.KeyboardMode);
            Assert.Equal(BusinessVersion.Fresh, GlobalObject.SaleConfig.BusinessVersion);
        }
    }
}
