/*
 * Presents a cash order, in or out, through the registry interface, and the constructor takes the
 * shared CashOrder type so one class serves both directions. The warehouse name is always empty,
 * and the company name falls back to empty when no company is set.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal class CashOrderDocumentRegistry : DocumentRegistry
    {
        public CashOrderDocumentRegistry(CashOrder document)
            : base(document)
        {}

        public override Money SumTotal
        {
            get { return GetDocument().SumTotalVAT; }
        }

        public override Money SumTotalVAT
        {
            get { return GetDocument().SumTotalVAT; }
        }

        public override string CompanyName
        {
            get { return GetDocument().Company == null ? "" : GetDocument().Company.CompanyName; }
        }

        public override string PrimaryWarehouseName
        {
            get { return ""; }
        }

        private CashOrder GetDocument()
        {
            return (CashOrder)Document;
        }
    }
}
