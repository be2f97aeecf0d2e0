/*
 * Pairs an optional GrpBase with a flag telling whether it is an ExtGrp, and turns that flag into
 * a localized label through ToString.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using System;
    using System.Windows.Forms;
    using QuaneRen.MP2003.Documents.Domain;

    internal class GrpType
    {
        private GrpBase grp;
        private bool isExtGrp;

        public GrpType(GrpBase grp)
        {
            if (grp == null)
                throw new ArgumentNullException();

            this.grp = grp;
            isExtGrp = grp is ExtGrp;
        }

        /// <summary>
        /// Builds a label-only entry: Grp stays null, and only IsExtGrp and ToString carry
        /// information.
        /// </summary>
        public GrpType(bool isExtGrp)
        {
            this.isExtGrp = isExtGrp;
        }

        public GrpBase Grp
        {
            get { return grp; }
        }

        public bool IsExtGrp
        {
            get { return isExtGrp; }
        }

        public override string ToString()
        {
            if (isExtGrp)
                return CultureStrings.ExtGrpType;
            else 
                return CultureStrings.GrpType;
        }

    }
}
