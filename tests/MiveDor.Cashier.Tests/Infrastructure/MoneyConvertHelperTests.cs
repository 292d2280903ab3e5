using MiveDor.Cashier.Infrastructure.Sound;
using Xunit;

namespace MiveDor.Cashier.Tests.Infrastructure
{
    public class MoneyConvertHelperTests
    {
        [Fact]
        public void Yuan_and_fen_convert_both_ways_and_a_bad_amount_gives_zero()
        {
            Assert.Equal(1234, MoneyConvertHelper.YuanToFen("12.34"));
            Assert.Equal(12.34m, MoneyConvertHelper.FenToYuan(1234));
            Assert.Equal(0m, MoneyConvertHelper.FenToYuan("abc", 2));
        }
    }
}
