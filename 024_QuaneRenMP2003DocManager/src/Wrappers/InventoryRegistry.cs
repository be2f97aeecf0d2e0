/*
 * Exposes an Inventory through the registry interface, supplying only the warehouse name. Totals
 * remain zero and the company fields remain empty, as set by the base class.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal sealed class InventoryRegistry : DocumentRegistry
    {
        public InventoryRegistry(Inventory document)
            : base(document)
        { }

        public override string PrimaryWarehouseName
        {
            get { return GetDocument().Warehouse.WarehouseName; }
        }

        private Inventory GetDocument()
        {
            return (Inventory)this.Document;
        }
    }
}
