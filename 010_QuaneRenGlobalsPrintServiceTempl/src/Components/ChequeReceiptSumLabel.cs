/*
 * Template editor item tied to the ReceiptSum service field, passing its localized caption and
 * true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptSumLabel : ChequeBaseServiceTemplateItem {

        public ChequeReceiptSumLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptSum, CultureStrings.ServiceItemReceiptSum, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda returns a separate label
                // on each call.
                return new ToolboxItem(CultureStrings.ChequeReceiptSumItem, "ChequeReceiptSumLabel", new TemplateGroup(), () => new ChequeReceiptSumLabel());
            }
        }
    }
}
