/*
 * Base adapter that holds one Document and exposes it through IDocumentRegistry. Name, number,
 * date, firm, owner and the child-document flag come from the document itself. Totals default to
 * zero, and company, warehouse and supplier number default to empty; subclasses override these
 * with fields from their concrete document type.
 */
namespace QuaneRen.MP2003.DocManager.Wrappers
{
    using System;
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.Globals.Units;

    internal abstract class DocumentRegistry : IDocumentRegistry
    {
        /// <summary>
        /// Stored without a null check, so a null document makes every property except Document
        /// throw when read.
        /// </summary>
        private Document document;

        public DocumentRegistry(Document document)
        {
            this.document = document;
        }

        public Document Document
        {
            get { return document; }
        }

        public virtual string DocName
        {
            get { return document.DocName; }
        }

        public virtual string DocNumber
        {
            get { return document.DocNumber; }
        }

        public virtual DateTime DocDate
        {
            get { return document.DocDate; }
        }

        /// <summary>
        /// FirmName and HasChildDocuments are not virtual, so every subclass reports them straight
        /// from the document.
        /// </summary>
        public string FirmName
        {
            get { return document.Firm.FirmName; }
        }

        public virtual string OwnerUserFullName
        {
            get { return document.OwnerUserFullName; }
        }

        public virtual Money SumTotal
        {
            get { return new Money(0); }
        }

        public virtual Money SumTotalVAT
        {
            get { return new Money(0); }
        }

        public virtual string CompanyName
        {
            get { return ""; }
        }

        public virtual string PrimaryWarehouseName
        {
            get { return ""; }
        }

        public virtual string SupplierDocNumber
        {
            get { return ""; }
        }

        public bool HasChildDocuments
        {
            get { return document.HasChildDocuments; }
        }


    }
}
