/*
 * Template editor item tied to the ReceiptDiscountSum service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptDiscountSumLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptDiscountSumLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptDiscountSum, CultureStrings.ServiceItemReceiptDiscount, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda creates a new
                // label every time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptDiscountItem, "ChequeReceiptDiscountSumLabel", new TemplateGroup(), () => new ChequeReceiptDiscountSumLabel());
            }
        }
    }
}
