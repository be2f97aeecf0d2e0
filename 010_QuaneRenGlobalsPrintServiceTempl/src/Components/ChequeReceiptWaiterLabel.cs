using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptWaiterLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptWaiterLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptWaiter, CultureStrings.ServiceItemTextWaiter, false) {

        }

        public override IToolboxItem ToolboxItem {
            get {
                return new ToolboxItem(CultureStrings.ChequeReceiptWaiterItem, "ChequeReceiptWaiterLabel", new TemplateGroup(), () => new ChequeReceiptWaiterLabel());
            }
        }
    }
}
