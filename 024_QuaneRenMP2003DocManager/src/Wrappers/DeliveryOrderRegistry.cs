/*
 * Exposes a DeliveryOrder through the registry interface. The company name comes from the order's
 * supplier, and the totals and warehouse name are read from the order on every access.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal class DeliveryOrderRegistry : DocumentRegistry
    {
        public DeliveryOrderRegistry(DeliveryOrder document)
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

        /// <summary>
        /// The cast always succeeds because the constructor accepts only a DeliveryOrder.
        /// </summary>
        private DeliveryOrder GetDocument()
        {
            return (DeliveryOrder)this.Document;
        }

    }
}
