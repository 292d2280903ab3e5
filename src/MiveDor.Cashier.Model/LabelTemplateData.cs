/*
 * Pairs a label type number with the list of template elements on it.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{

    public class LabelTemplateData
    {
        public int LabelType { get; set; }
        public List<LabelTemplateElement> LabelTemplateDatas { get; set; }
    }
}
