/*
 * Converts document-type codes given as strings into Chinese type names. GetTypeByString knows
 * only "1", "3", "5" and "7". GetAllTypeByString also maps "2", "4", "6" and "9". Any other input,
 * including null, "8" and "10", gives null.
 */
namespace Product.Data.Helper
{
    public static class IntToTypeString
    {

        //单据类型 采购1-采购退货2 调拨3-调拨退货4 销售5-销售退货6 盘点7 调价8 手动出入库9 pos系统修改10
        public static string GetTypeByString(string number)
        {
            string typeName = null;
            // Matching is exact, so " 1" or "01" match no case and yield null.
            switch (number)
            {
                case "1":
                    typeName = "采购";
                    break;
                case "3":
                    typeName = "调拨";
                    break;
                case "5":
                    typeName = "销售";
                    break;
                case "7":
                    typeName = "盘点";
                    break;
            }
            return typeName;
        }
        /// <summary>
        /// Extends the forward types with their return counterparts and manual stock movement, for
        /// example "6" maps to the sales-return name.
        /// </summary>
        public static string GetAllTypeByString(string number)
        {
            string typeName = null;
            switch (number)
            {
                case "1":
                    typeName = "采购";
                    break;
                case "2":
                    typeName = "采购退货";
                    break;
                case "3":
                    typeName = "调拨";
                    break;
                case "4":
                    typeName = "调拨退货";
                    break;
                case "5":
                    typeName = "销售";
                    break;
                case "6":
                    typeName = "销售退货";
                    break;
                case "7":
                    typeName = "盘点";
                    break;
                case "9":
                    typeName = "手动出入库";
                    break;
            }
            return typeName;
        }
    }
}
