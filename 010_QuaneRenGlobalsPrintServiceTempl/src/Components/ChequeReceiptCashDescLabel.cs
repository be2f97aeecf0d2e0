/*
 * Template editor item tied to the ReceiptCashDesc service field, passing its localized caption
 * and false to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptCashDescLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptCashDescLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptCashDesc, CultureStrings.ServiceItemTextCashDesk, false) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a separate label
                // on every call.
                return new ToolboxItem(CultureStrings.ChequeReceiptCashDescItem, "ChequeReceiptCashDescLabel", new TemplateGroup(), () => new ChequeReceiptCashDescLabel());
            }
        }
    }
}
