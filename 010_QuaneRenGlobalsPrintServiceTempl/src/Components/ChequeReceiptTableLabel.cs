/*
 * Template editor item tied to the ReceiptTable service field, passing its localized caption and
 * false to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptTableLabel : ChequeBaseServiceTemplateItem {
        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a new label
                // every time it runs.
                return new ToolboxItem(CultureStrings.ChequServiceTableItem, "ChequeReceiptTableLabel", new TemplateGroup(), () => new ChequeReceiptTableLabel());
            }
        }

        public ChequeReceiptTableLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptTable, CultureStrings.ServiceItemTextTable, false) {

        }
    }
}
