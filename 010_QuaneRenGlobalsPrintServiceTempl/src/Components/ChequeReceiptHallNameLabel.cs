/*
 * Template editor item tied to the ReceiptHallName service field, passing its localized caption
 * and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptHallNameLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptHallNameLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptHallName, CultureStrings.ServiceItemTextHallName, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // A fresh toolbox entry is built per read, and its lambda returns a new label each
                // time it runs.
                return new ToolboxItem(CultureStrings.ChequeReceiptHallNameItem, "ChequeReceiptHallNameLabel", new TemplateGroup(), () => new ChequeReceiptHallNameLabel());
            }
        }
    }
}
