/*
 * Adapts a Bill to the common registry view. Totals, company name and warehouse name are read live
 * from the bill on each access, while the remaining properties keep the base class defaults.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal class BillRegistry : DocumentRegistry
    {
        public BillRegistry(Bill document)
            : base(document)
        { }

        public override Money SumTotal
        {
            get { return GetDocument().SumTotal; }
        }

        public override Money SumTotalVAT
        {
            get { return GetDocument().SumTotalVAT; }
        }

        public override string CompanyName
        {
            get { return GetDocument().Company.CompanyAnyName; }
        }

        public override string PrimaryWarehouseName
        {
            get { return GetDocument().Warehouse.WarehouseName; }
        }

        /// <summary>
        /// The cast always succeeds because the only constructor takes a Bill.
        /// </summary>
        private Bill GetDocument()
        {
            return (Bill)this.Document;
        }

    }
}
