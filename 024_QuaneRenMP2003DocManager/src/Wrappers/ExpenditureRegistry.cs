/*
 * Exposes an Expenditure through the registry interface, reading the totals, company name and
 * warehouse name from the document on every read. Other properties, such as the supplier number,
 * keep the base defaults.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal class ExpenditureRegistry : DocumentRegistry
    {
        public ExpenditureRegistry(Expenditure document)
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
        /// The cast always succeeds because the constructor only accepts an Expenditure.
        /// </summary>
        private Expenditure GetDocument()
        {
            return (Expenditure)this.Document;
        }
    }
}
