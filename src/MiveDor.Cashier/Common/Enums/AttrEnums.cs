/*
 * Nests AttrType, whose three values say whether a value is added to a dictionary: always, never,
 * or only when non-empty.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums
{
    public class AttrEnums
    {

        public enum AttrType
        {
            [Description("添加到字典")]
            Add,
            [Description("不添加到字典")]
            NoAdd,
            [Description("非空才添加到字典")]
            NoEmptyAdd
        }

    }
}
