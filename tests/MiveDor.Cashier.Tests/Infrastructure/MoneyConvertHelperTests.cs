/*
 * Checks yuan-to-fen conversion in both directions, zero for an unparsable amount, and that two
 * helpers round a third decimal the same way.
 */
using MiveDor.Cashier.Infrastructure.Helper;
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

        /// <summary>
        /// 12.345 gives 1235 and 9.996 gives 1000: a half fen rounds up, and rounding carries into
        /// the next yuan.
        /// </summary>
        [Theory]
        [InlineData("12.345", 1235)]
        [InlineData("9.996", 1000)]
        public void An_amount_with_a_part_of_a_fen_is_rounded_to_the_nearest_fen(string yuan, int fen)
        {
            Assert.Equal(fen, MoneyHelper.YuanToFen(yuan));
            Assert.Equal(fen, MoneyConvertHelper.YuanToFen(yuan));
        }
    }
}
