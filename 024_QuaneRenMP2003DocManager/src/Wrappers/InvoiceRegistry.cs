/*
 * Exposes an Invoice through the registry interface, taking the company name from the supplier. It
 * alone among these wrappers also overrides SupplierDocNumber. Values are read from the invoice on
 * each access rather than cached.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal sealed class InvoiceRegistry : DocumentRegistry
    {

        public InvoiceRegistry(Invoice document)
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
            get { return GetDocument().Supplier.CompanyAnyName; }
        }

        public override string PrimaryWarehouseName
        {
            get { return GetDocument().Warehouse.WarehouseName; }
        }

        public override string SupplierDocNumber
        {
            get { return GetDocument().SupplierDocNumber; }
        }

        /// <summary>
        /// The cast always succeeds because the constructor accepts only an Invoice.
        /// </summary>
        private Invoice GetDocument()
        {
            return (Invoice)this.Document;
        }

    }
}
