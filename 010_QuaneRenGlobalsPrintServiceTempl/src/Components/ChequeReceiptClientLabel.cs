/*
 * Template editor item tied to the ReceiptClient service field, passing its localized caption and
 * true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptClientLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptClientLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptClient, CultureStrings.ServiceItemTextClient, true) {

        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda returns a
                // separate label on every call.
                return new ToolboxItem(CultureStrings.ChequeReceipClientItem, "ChequeReceiptClientLabel", new TemplateGroup(), () => new ChequeReceiptClientLabel());
            }
        }
    }
}
