/*
 * Template editor item tied to the ReceiptStatus service field, passing its localized caption and
 * true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptStatusLabel : ChequeBaseServiceTemplateItem {
        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a new label
                // every time it runs.
                return new ToolboxItem(CultureStrings.ChequServiceStatusItem, "ChequeReceiptStatusLabel", new TemplateGroup(), () => new ChequeReceiptStatusLabel());
            }
        }

        public ChequeReceiptStatusLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptStatus, CultureStrings.ServiceItemTextStatus, true) {
        }
    }
}
