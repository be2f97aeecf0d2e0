/*
 * Template editor item tied to the ReceiptOrderCancelFlag service field, passing its localized
 * caption and true to ChequeBaseServiceTemplateItem, which supplies all other behavior.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeOrderCancelFlag : ChequeBaseServiceTemplateItem {
        public ChequeOrderCancelFlag()
            : base(TemplateServiceInfo.ServiceItem.ReceiptOrderCancelFlag, CultureStrings.ServiceItemOrderCancelFlag, true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                // Each read builds a new toolbox entry; its lambda yields a separate instance
                // every time it runs.
                return new ToolboxItem(CultureStrings.ChequeOrderCancelFlagItem, "ChequeOrderCancelFlag", new TemplateGroup(), () => new ChequeOrderCancelFlag());
            }
        }
    }
}
