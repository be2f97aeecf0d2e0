/*
 * Template editor item tied to the ReceiptNumber service field, passing its localized caption and
 * false to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptNumberLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptNumberLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptNumber, CultureStrings.ServiceItemTextReceiptNumber, false) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a separate label
                // every time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptNumberItem, "ChequeReceiptNumberLabel", new TemplateGroup(), () => new ChequeReceiptNumberLabel());
            }
        }
    }
}
