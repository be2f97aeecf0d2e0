/*
 * Template editor item tied to the ReceiptDiscountName service field, passing its localized
 * caption and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptDiscountNameLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptDiscountNameLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptDiscountName, CultureStrings.ServiceItemTextDiscountName, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda returns a
                // separate label on each call.
                return new ToolboxItem(CultureStrings.ChequeReceiptDiscountNameItem, "ChequeReceiptDiscountNameLabel", new TemplateGroup(), () => new ChequeReceiptDiscountNameLabel());
            }
        }
    }
}
