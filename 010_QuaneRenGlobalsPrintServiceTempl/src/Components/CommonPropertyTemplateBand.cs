/*
 * Cheque band that carries a font size choice for the items it holds, drawn as a one-unit-high
 * strip that resizes only horizontally. The font size is saved as its enum name and parsed back on
 * load. The band also refuses picture boxes and barcode labels.
 */
using System;
using QuaneRen.Globals.TemplatePrintInfo;
using System.Drawing;
using System.ComponentModel;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class CommonPropertyTemplateBand : ChequeBaseTemplateBand {

        public CommonPropertyTemplateBand()
            : base(true) {
            // Height is pinned to 1 both here and after every resize, so the band's own text never
            // takes more than one line.
            this.DrawBandName = false;
            base.TextSize = new Size(base.TextSize.Width, 1);
            base.ResizeMarks = TemplateResizeMark.Right | TemplateResizeMark.Left;
        }

        internal override ChequePart BandType {
            get {
                return ChequePart.CommonPropertyBand;
            }
        }

        protected override void SaveState(XmlIniFile file) {
            base.SaveState(file);
            if(file == null) throw new ArgumentNullException("file");
            // The enum name, not its number, is stored, so reordering FontSizeType members does
            // not change saved files.
            file.WriteString("CustomFontSize", fontSizeType.ToString());
        }

        protected override void LoadState(XmlIniFile file, TemplateItemFactory factory) {
            base.LoadState(file, factory);
            if(file == null) throw new ArgumentNullException("file");
            string fstStr = file.ReadString("CustomFontSize", FontSizeType.Normal.ToString());
            // Parsing ignores case; a missing key gives Normal, but an unknown name makes
            // Enum.Parse throw ArgumentException.
            FontSizeType = (FontSizeType) Enum.Parse(typeof(FontSizeType), fstStr, true);
        }

        protected override void OnAfterResize(EventArgs args) {
            // Undoes any height change from a resize before the base raises its own handling,
            // keeping the one-unit height invariant.
            if(base.TextSize.Height != 1)
                base.TextSize = new Size(base.TextSize.Width, 1);
            base.OnAfterResize(args);
        }

        protected override void CheckItem(TemplateItem item) {
            // The check runs before the base validation, so these two item kinds are rejected even
            // if the base would accept them.
            if(item is ChequePictureBox || item is ChequeReceiptBarcodeLabel)
                throw new TemplateException(CultureStrings.TemplateItemNotAllowed);
            base.CheckItem(item);
        }

        private FontSizeType fontSizeType;

        [TemplatePropertyName("Шрифт")]
        [Category("Behavior")]
        [TypeConverter(typeof(Globals.PrintService.Templates.FontSizeConverter))]
        public FontSizeType FontSizeType {
            get {
                return fontSizeType;
            }
            set {
                fontSizeType = value;
            }
        }

        public override IToolboxItem ToolboxItem {
            get {
                // Unlike the field items, this entry goes into the Band component group.
                return new ToolboxItem(CultureStrings.CommonPropertyTemplateBand, "CommonPropertyTemplateBand", new TemplateGroup(ComponentType.Band), () => new CommonPropertyTemplateBand());
            }
        }
    }
}
