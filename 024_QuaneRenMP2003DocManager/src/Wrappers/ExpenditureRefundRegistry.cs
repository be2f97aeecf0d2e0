/*
 * Exposes an ExpenditureRefund through the registry interface, reading the totals, the company's
 * name and the warehouse name from the refund on each access. The supplier number stays empty from
 * the base class.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal class ExpenditureRefundRegistry : DocumentRegistry
    {
        public ExpenditureRefundRegistry(ExpenditureRefund document)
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
            // There is no null check on Company or Warehouse, so a refund missing either throws
            // from these getters.
            get { return GetDocument().Company.CompanyAnyName; }
        }

        public override string PrimaryWarehouseName
        {
            get { return GetDocument().Warehouse.WarehouseName; }
        }

        private ExpenditureRefund GetDocument()
        {
            return (ExpenditureRefund)this.Document;
        }
    }
}
