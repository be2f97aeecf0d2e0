/*
 * Wraps one ComposIngr and scales its weights by a portion count, leaving the name and unit
 * untouched. The count starts at 1, and every path that changes it rejects values below 1, so the
 * weights are always multiplied by a count of at least 1.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using System;
    using QuaneRen.MP2003.Documents.Domain;

    internal class ComposIngrWrapper
    {
        private ComposIngr ingr;
        /// <summary>
        /// The default of 1 makes the single-argument constructor report the ingredient's own
        /// weights unchanged.
        /// </summary>
        private int portionCount = 1;
        
        public ComposIngrWrapper(ComposIngr ingr)
        {
            if (ingr == null)
                throw new ArgumentNullException("ingr");

            this.ingr = ingr;
        }

        public ComposIngrWrapper(ComposIngr ingr, int portionCount) : this(ingr)
        {
            if (portionCount < 1)
                throw new ArgumentOutOfRangeException("portionCount must be 1 or equal");

            this.portionCount = portionCount;
        }

        public int PortionCount
        {
            get { return portionCount; }
            set 
            { 
                if (value < 1)
                    throw new ArgumentOutOfRangeException("PortionCount must be 1 or equal");

                portionCount = value; 
            }
        }

        public string ArtName
        {
            get { return ingr.Art.ArtName; }
        }

        public decimal NetWeight
        {
            // For example, NetWeight 0.25 with PortionCount 4 gives 1.00. The product is
            // recomputed on each read, so changing PortionCount updates all three weights at once.
            get { return ingr.NetWeight * portionCount; }
        }

        public decimal GrossWeight
        {
            get { return ingr.GrossWeight * portionCount; }
        }

        public decimal Weight
        {
            get { return ingr.Weight * portionCount; }
        }

        public string UnitName
        {
            get { return ingr.Unit.UnitName; }
        }

    }
}
