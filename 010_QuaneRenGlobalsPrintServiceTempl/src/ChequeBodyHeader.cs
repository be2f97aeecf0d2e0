/*
 * Defines the cheque band of type BodyHeader. It accepts nested bands, but only
 * CommonPropertyTemplateBand or CompositeTemplateItemBand ones. Its toolbox entry creates an
 * instance with AllowAddBands already enabled.
 */
using System;

using QuaneRen.Globals.PrintService.Templates.Cheque.Components;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
    [TemplateEditorComponent]
    public sealed class ChequeBodyHeader : ChequeBaseTemplateBand
    {
        #region [Переопределенные элементы]

        internal override ChequePart BandType
        {
            get
            {
                return ChequePart.BodyHeader;
            }
        }
        public ChequeBodyHeader()
            : base(true)
        {
            this.AllowAddBands = true;
        }

        public override IToolboxItem ToolboxItem
        {
            get
            {
                return new ToolboxItem(CultureStrings.ChequeBodyHeaderTemplateBand, "ChequeBodyHeader",
                    new TemplateGroup(ComponentType.Layout),
                    delegate ()
                    {
                        return new ChequeBodyHeader();
                    });
            }
        }
        #endregion

        /// <summary>
        /// A null band throws ArgumentNullException. Any other band type is rejected by returning
        /// false.
        /// </summary>
        protected override bool AllowChildBandType(TemplateBand band)
        {
            if (band == null)
                throw new ArgumentNullException("band");

            return (band is CommonPropertyTemplateBand) || (band is CompositeTemplateItemBand);
        }
    }
}
