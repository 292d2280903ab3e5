/*
 * Describes a paged list of terminals, each with a model, number and MAC. N7HDModel exposes this
 * list from an ApiResponse by converting the inherited Data the first time ActualData is read.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.N7HD
{
    public class RecordsItem
    {
        public string terminalModel { get; set; }
        public string terminalNo { get; set; }
        public string terminalMac { get; set; }

    }
    public class N7HDResponse
    {
        public int total { get; set; }
        public int current { get; set; }
        public string hitCount { get; set; }
        public int pages { get; set; }
        public int size { get; set; }
        public string optimizeCountSql { get; set; }
        public List<RecordsItem> records { get; set; }
        public string searchCount { get; set; }
        public List<string> orders { get; set; }
    }
    public class N7HDModel: MiveDor.Cashier.Common.Http.ApiResponse
    {
        private N7HDResponse _actualData;
        public N7HDResponse ActualData 
        {
            // Caches the first non-null conversion. While Data is null, each read tries again.
            // Once a value is cached, later changes to Data are ignored until the setter replaces
            // or clears it.
            get { return _actualData ?? (_actualData = Data?.ToDynamicObject<N7HDResponse>()); }
            set { _actualData = value;}
        }
    }
}
