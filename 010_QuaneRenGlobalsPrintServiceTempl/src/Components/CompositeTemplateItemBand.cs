namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    /// <summary>
    /// A band of several rows that may hold any items, pictures and barcodes as well.
    /// </summary>
    [TemplateEditorComponent]
    public sealed class CompositeTemplateItemBand : ChequeBaseTemplateBand {
        public CompositeTemplateItemBand()
            : base(true) {
        }

        internal override ChequePart BandType {
            get {
                return ChequePart.CompositeBand;
            }
        }

        public override IToolboxItem ToolboxItem {
            get {
                return new ToolboxItem(CultureStrings.CompositeTemplateItemBand, "CompositeTemplateItemBand", new TemplateGroup(ComponentType.Band), () => new CompositeTemplateItemBand());
            }
        }
    }
}
