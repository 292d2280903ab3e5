/*
 * Carries two warning counts as public fields, bound by their field names.
 */
using Newtonsoft.Json;

namespace Product.Model.Response
{
    public class InvAlarmWarningVoResultModel
    {
        public int inventoryWarningCount;
        public int shelfLifeWarningCount;
    }
}
