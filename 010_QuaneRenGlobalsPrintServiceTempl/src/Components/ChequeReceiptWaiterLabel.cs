/*
 * Template editor item tied to the ReceiptWaiter service field, passing its localized caption and
 * false to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptWaiterLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptWaiterLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptWaiter, CultureStrings.ServiceItemTextWaiter, false) {

        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda returns a separate label
                // on every call.
                return new ToolboxItem(CultureStrings.ChequeReceiptWaiterItem, "ChequeReceiptWaiterLabel", new TemplateGroup(), () => new ChequeReceiptWaiterLabel());
            }
        }
    }
}
