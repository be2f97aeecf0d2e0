/*
 * Template editor item tied to the ReceiptTotalSum service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptTotalSumLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptTotalSumLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptTotalSum, CultureStrings.ServiceItemReceiptTotalSum, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda creates a new
                // label each time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptTotalSumItem, "ChequeReceiptTotalSumLabel", new TemplateGroup(), () => new ChequeReceiptTotalSumLabel());
            }
        }
    }
}
