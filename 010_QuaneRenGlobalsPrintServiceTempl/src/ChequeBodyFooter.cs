/*
 * Defines the cheque band of type BodyFooter. Unlike ChequeBody, it accepts nested bands, but only
 * CommonPropertyTemplateBand or CompositeTemplateItemBand ones. Its toolbox entry creates an
 * instance with AllowAddBands already on.
 */
using System;

using QuaneRen.Globals.PrintService.Templates.Cheque.Components;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
    [TemplateEditorComponent]
    public sealed class ChequeBodyFooter : ChequeBaseTemplateBand
    {
        #region [Переопределенные элементы]

        internal override ChequePart BandType
        {
            get
            {
                return ChequePart.BodyFooter;
            }
        }

        public override IToolboxItem ToolboxItem
        {
            get
            {
                return new ToolboxItem(CultureStrings.ChequeBodyFooterTemplateBandName, "ChequeBodyFooter",
                    new TemplateGroup(ComponentType.Layout),
                    delegate ()
                    {
                        return new ChequeBodyFooter();
                    });
            }
        }

        public ChequeBodyFooter()
            : base(true)
        {
            this.AllowAddBands = true;
        }
        #endregion
        /// <summary>
        /// A null band throws ArgumentNullException. Any band of another type is refused by
        /// returning false.
        /// </summary>
        protected override bool AllowChildBandType(TemplateBand band)
        {
            if (band == null)
                throw new ArgumentNullException("band");

            return (band is CommonPropertyTemplateBand) || (band is CompositeTemplateItemBand);
        }
    }
}
