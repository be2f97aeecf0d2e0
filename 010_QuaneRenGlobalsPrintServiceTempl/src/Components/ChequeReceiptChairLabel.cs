/*
 * Template editor item tied to the ReceiptChairNumner service field with its localized caption and
 * false; unlike its siblings this class is not sealed.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public class ChequeReceiptChairLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptChairLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptChairNumner, CultureStrings.ServiceItemTextChair, false) {

        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a new label each
                // time it runs.
                return new ToolboxItem(CultureStrings.ChequServiceChairItem, "ChequeReceiptChairLabel", new TemplateGroup(), () => new ChequeReceiptChairLabel());
            }
        }
    }
}
