/*
 * Flat store record with area, address, an integer balance rate, and several flags and
 * opening-hour bounds held as strings; values keep whatever text form they were given.
 */
namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class MallStoresList
    {
        public int acreage { get; set; }
        public string address { get; set; }
        public int balanceRate { get; set; }
        public string batchBusinessStore { get; set; }
        public string batchEnabled { get; set; }
        public string batchOpeningHoursBegin { get; set; }
        public string batchOpeningHoursEnd { get; set; }
        public string businessStore { get; set; }
        public string buyType { get; set; }
        public string mallEnabled { get; set; }
        public string memberManage { get; set; }
    }
}
