/*
 * Template editor item tied to the ReceiptDateTime service field; unlike its siblings its caption
 * is not a localized string but a timestamp.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequeReceiptDateTimeLabel : ChequeBaseServiceTemplateItem {
        public ChequeReceiptDateTimeLabel()
            : base(TemplateServiceInfo.ServiceItem.ReceiptDateTime, DateTime.Now.ToString(), true) {
        }

        public override IToolboxItem ToolboxItem {
            get {
                return new ToolboxItem(CultureStrings.ChequeReceiptDateTimeItem, "ChequeReceiptDateTimeLabel", new TemplateGroup(), () => new ChequeReceiptDateTimeLabel());
            }
        }
    }
}
