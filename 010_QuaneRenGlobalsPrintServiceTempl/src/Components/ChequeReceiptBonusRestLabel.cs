/*
 * Template editor item tied to the ReceiptBonusRest service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptBonusRestLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptBonusRestLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptBonusRest, CultureStrings.ServiceItemTextBonusRest, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda returns a new
                // label on each call.
                return new ToolboxItem(CultureStrings.ChequeReceiptBonusRestItem, "ChequeReceiptBonusRestLabel", new TemplateGroup(), () => new ChequeReceiptBonusRestLabel());
            }
        }
    }
}
