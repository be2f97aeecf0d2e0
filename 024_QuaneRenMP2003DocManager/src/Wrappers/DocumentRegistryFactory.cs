/*
 * Maps a concrete Document to its registry wrapper by testing the runtime type in a fixed order
 * and returning the first match. Cash in and cash out orders share one wrapper. Any type not
 * listed, including null (for which every is test is false), reaches the ArgumentException at the
 * end.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using System;
    using QuaneRen.MP2003.Documents.Domain;

    internal class DocumentRegistryFactory
    {
        public static IDocumentRegistry WrapDocument(Document document)
        {
            // Order matters only if one listed type derives from another, because the earlier
            // check would then capture the subtype.
            if (document is Invoice)
                return new InvoiceRegistry((Invoice)document);

            if (document is DeliveryOrder)
                return new DeliveryOrderRegistry((DeliveryOrder)document);

            if (document is Inventory)
                return new InventoryRegistry((Inventory)document);

            if (document is DiscardingCertificate)
                return new DiscardingCertificateRegistry((DiscardingCertificate)document);

            if (document is Bill)
                return new BillRegistry((Bill)document);

            if (document is Expenditure)
                return new ExpenditureRegistry((Expenditure)document);

            if (document is ExpenditureRefund)
                return new ExpenditureRefundRegistry((ExpenditureRefund)document);

            if (document is TaxBill)
                return new TaxBillRegistry((TaxBill)document);

            if (document is TaskDocument)
                return new TaskDocumentRegistry((TaskDocument)document);

            // Both cash order kinds are passed to a constructor taking CashOrder, so each must
            // convert to that type.
            if (document is CashInOrder)
                return new CashOrderDocumentRegistry((CashInOrder)document);

            if (document is CashOutOrder)
                return new CashOrderDocumentRegistry((CashOutOrder)document);

            if (document is Relocation)
                return new RelocationRegistry((Relocation)document);

            throw new ArgumentException(CultureStrings.UnknownDocumentType);
        }
    }
}
