using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    /// <summary>
    /// A barcode on the cheque; its code is printed as set in the template.
    /// </summary>
    [TemplateEditorComponent]
    public sealed class ChequeReceiptBarcodeLabel : BaseBarcodeTemplateItem {
        public override IToolboxItem ToolboxItem {
            get {
                return new ToolboxItem(CultureStrings.ChequeReceiptBarcodeItem, "ChequeReceiptBarcodeLabel", new TemplateGroup(), () => new ChequeReceiptBarcodeLabel());
            }
        }

        public override void PrepareItemForPrint(FontRatio fontRatio) {
        }
    }
}
