/*
 * Print data for a once-card purchase: a list of item rows, each with a name, a number and used,
 * surplus and bought counts.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    public class PrintOnceCardProject
    {
        public string itemName { get; set; }
        public string itemNo { get; set; }
        public int useNumber { get; set; }
        public int surplusNumber { get; set; }
        public int buyNumber { get; set; }
    }

    public class PrintPurchaseOnceCard
    {
        public List<PrintOnceCardProject> printOnceCardProjects { get; set; }
    }
}
