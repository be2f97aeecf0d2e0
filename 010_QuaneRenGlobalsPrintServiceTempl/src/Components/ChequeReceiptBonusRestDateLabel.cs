/*
 * Template editor item tied to the ReceiptBonusRestDate service field, passing its localized
 * caption and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;
namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptBonusRestDateLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptBonusRestDateLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptBonusRestDate, CultureStrings.ServiceItemTextBonusRestDate, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // Each read of the property builds a fresh toolbox entry, and its lambda creates a
                // new label every time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptBonusRestDateItem, "ChequeReceiptBonusRestDateLabel", new TemplateGroup(), () => new ChequeReceiptBonusRestDateLabel());
            }
        }
    }
}
