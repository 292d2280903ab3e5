/*
 * Pairs a remaining amount with a list of merge pay blocks and has no behaviour of its own.
 */
using MiveDor.Cashier.UI.Controls.Pay.Merge;
using System.Collections.Generic;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Merge
{
    public  class SaveDataModel
    {
        public decimal SavedRemainingAmount { get; set; }
        public List<MergePayBlock> MergePayBlocks { get; set; }
    }
}
