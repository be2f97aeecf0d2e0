/*
 * Template editor item tied to the ReceiptGuestCount service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptGuestCountLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptGuestCountLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptGuestCount, CultureStrings.ServiceItemTextGuestCount, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda creates a
                // separate label on every call.
                return new ToolboxItem(CultureStrings.ChequeReceiptGuestCountItem, "ChequeReceiptGuestCountLabel", new TemplateGroup(), () => new ChequeReceiptGuestCountLabel());
            }
        }
    }
}
