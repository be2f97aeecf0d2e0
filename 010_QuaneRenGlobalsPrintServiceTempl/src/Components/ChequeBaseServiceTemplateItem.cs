/*
 * Base for receipt template labels that print one value of the receipt. A data source arrives
 * through IChequePrintable.SetExpressionDataSource and is not serialized. PrepareItemForPrint
 * looks up ServiceItem in that source, builds the text from it, and then lets the base class
 * prepare the item. The font size type is saved and loaded under its own key, but reading it
 * yields the parent band's setting whenever the parent is a CommonPropertyTemplateBand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Components {
    /// <summary>
    /// A label that prints a value of the receipt (TemplateServiceInfo.ServiceItem). With
    /// valueOnly its text is a sample that the value replaces; otherwise the text is a caption
    /// that the value follows.
    /// </summary>
    [Serializable]
    public abstract class ChequeBaseServiceTemplateItem : BaseTextTemplateItem, IChequePrintable {
        private TemplateServiceInfo.ServiceItem serviceItem;
        private bool valueOnly;
        private FontSizeType fontSizeType;
        /// <summary>
        /// The data source is not serialized, so it must be set again after deserialization. Until
        /// then PrepareItemForPrint prints Text unchanged.
        /// </summary>
        [NonSerialized]
        private ExpressionDataSource expressionDS;

        protected ChequeBaseServiceTemplateItem(TemplateServiceInfo.ServiceItem serviceItem, string text, bool valueOnly)
            : base(text) {
            this.serviceItem = serviceItem;
            this.valueOnly = valueOnly;
            // The sample text sets the size to its length on one line, for example "0000.00" gives
            // 7 x 1. A null or empty text keeps the base size.
            if(!String.IsNullOrEmpty(text))
                this.TextSize = new Size(text.Length, 1);
        }

        [Browsable(false)]
        public TemplateServiceInfo.ServiceItem ServiceItem {
            get {
                return serviceItem;
            }
        }

        /// <summary>
        /// In a CommonPropertyTemplateBand the band's font is used.
        /// </summary>
        [TemplatePropertyName("Шрифт")]
        [Category("Behavior")]
        [TypeConverter(typeof(FontSizeConverter))]
        public override FontSizeType FontSizeType {
            get {
                // The setter always writes the private field, but while the parent is that band
                // the field is not what this getter returns.
                CommonPropertyTemplateBand band = Parent as CommonPropertyTemplateBand;
                if(band != null)
                    return band.FontSizeType;
                return fontSizeType;
            }
            set {
                fontSizeType = value;
            }
        }

        public override void PrepareItemForPrint(FontRatio fontRatio) {
            if(expressionDS != null) {
                string value = expressionDS[serviceItem];
                // A missing value prints as empty text. With valueOnly the label becomes blank;
                // otherwise only the caption remains.
                if(value == null)
                    value = string.Empty;
                // Caption mode appends the value to the current text, for example "Total: " plus
                // "125.00" gives "Total: 125.00".
                Text = valueOnly ? value : Text + value;
            }
            base.PrepareItemForPrint(fontRatio);
        }

        protected override void SaveState(XmlIniFile file) {
            base.SaveState(file);
            // The private field is written, not the property, so a font taken from the band is
            // never stored for the item.
            file.WriteString("CustomFontSize", fontSizeType.ToString());
        }

        protected override void LoadState(XmlIniFile file, TemplateItemFactory factory) {
            base.LoadState(file, factory);
            // A missing key falls back to Normal. Enum.Parse ignores case and throws
            // ArgumentException for a name that is not in FontSizeType.
            string fstStr = file.ReadString("CustomFontSize", FontSizeType.Normal.ToString());
            fontSizeType = (FontSizeType) Enum.Parse(typeof(FontSizeType), fstStr, true);
        }

        void IChequePrintable.SetExpressionDataSource(ExpressionDataSource ds) {
            expressionDS = ds;
        }
    }
}
