/*
 * Exposes a DiscardingCertificate through the registry interface, taking only the warehouse name
 * from the document. Totals stay zero and the company and supplier fields stay empty, as set by
 * the base class.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal sealed class DiscardingCertificateRegistry : DocumentRegistry
    {
        public DiscardingCertificateRegistry(DiscardingCertificate document)
            : base(document)
        { }
      
        public override string PrimaryWarehouseName
        {
            get { return GetDocument().Warehouse.WarehouseName; }
        }

        private DiscardingCertificate GetDocument()
        {
            return (DiscardingCertificate)this.Document;
        }
    }
}
