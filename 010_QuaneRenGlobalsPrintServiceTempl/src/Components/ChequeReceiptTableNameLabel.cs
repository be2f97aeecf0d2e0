/*
 * Template editor item tied to the ReceiptTableName service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptTableNameLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptTableNameLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptTableName, CultureStrings.ServiceItemTextTableName, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its factory lambda returns a
                // separate label on every call.
                return new ToolboxItem(CultureStrings.ChequeReceiptTableNameItem, "ChequeReceiptTableNameLabel", new TemplateGroup(), () => new ChequeReceiptTableNameLabel());
            }
        }
    }
}
