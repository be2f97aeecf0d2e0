/*
 * Template editor item tied to the ReceiptDepartment service field, passing its localized caption
 * and false to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptDepartmentLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptDepartmentLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptDepartment, CultureStrings.ServiceItemTextDepartament, false) {

        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda creates a new label
                // every time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptDepartmentItem, "ChequeReceiptDepartmentLabel", new TemplateGroup(), () => new ChequeReceiptDepartmentLabel());
            }
        }
    }
}
