/*
 * Picture item for cheque templates that adds a persisted byte contrast setting and keeps the
 * expression data source handed to it through IChequePrintable. The constructor fixes the layout
 * defaults, and SaveState and LoadState round-trip the contrast under the "Contrast" key.
 */
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    [TemplateEditorComponent]
    public sealed class ChequePictureBox : BasePictureBoxTemplateItem, IChequePrintable {
        public override IToolboxItem ToolboxItem {
            get {
                return new ToolboxItem(CultureStrings.ChequePictureBox, "ChequePictureBox", new TemplateGroup(),
                    () => new ChequePictureBox());
            }
        }

        /// <summary>
        /// Hidden from the property grid so the value forced to true in the constructor cannot be
        /// edited there; the override only forwards to the base.
        /// </summary>
        [Browsable(false)]
        public override bool HorizontallFill {
            get {
                return base.HorizontallFill;
            }
            set {
                base.HorizontallFill = value;
            }
        }

        public ChequePictureBox() {
            // Must stay equal to the DefaultValue(127) attribute below, or the property grid will
            // treat the initial value as a change.
            contrast = 127;
            HorizontallFill = true;
            // Only horizontal resize handles are offered, which matches the forced horizontal
            // fill.
            ResizeMarks = TemplateResizeMark.Right | TemplateResizeMark.Left;
        }

        [TemplatePropertyName("Контрастность")]
        [DefaultValue(127)]
        public byte Contrast {
            get {
                return contrast;
            }
            set {
                if(contrast == value) return;
                contrast = value;
            }
        }
        private byte contrast;

        private ExpressionDataSource expressionDS;

        protected override void SaveState(XmlIniFile file) {
            base.SaveState(file);
            file.WriteByte("Contrast", this.Contrast);
        }

        protected override void LoadState(XmlIniFile file, TemplateItemFactory factory) {
            base.LoadState(file, factory);
            // The current value is the fallback, so a file without the key keeps 127 instead of
            // resetting to zero.
            Contrast = file.ReadByte("Contrast", Contrast);
        }


        /// <summary>
        /// Explicit interface implementation: the data source can only be set through an
        /// IChequePrintable reference, never through the class itself.
        /// </summary>
        void IChequePrintable.SetExpressionDataSource(ExpressionDataSource ds) {
            expressionDS = ds;
        }
    }
}
