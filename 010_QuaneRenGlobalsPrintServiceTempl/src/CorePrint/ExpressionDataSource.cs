using System;
using System.Collections.Generic;

namespace QuaneRen.Globals.TemplatePrintInfo.CorePrint {
    /// <summary>
    /// Values of the receipt that a cheque template prints in its service items (receipt number,
    /// date, table, sums ...), by service item.
    /// </summary>
    [Serializable]
    public class ExpressionDataSource {
        private Dictionary<TemplateServiceInfo.ServiceItem, string> values =
            new Dictionary<TemplateServiceInfo.ServiceItem, string>();

        /// <summary>
        /// The value of the service item; null when the receipt has none.
        /// </summary>
        public string this[TemplateServiceInfo.ServiceItem item] {
            get {
                string value;
                return values.TryGetValue(item, out value) ? value : null;
            }
            set {
                values[item] = value;
            }
        }
    }
}
