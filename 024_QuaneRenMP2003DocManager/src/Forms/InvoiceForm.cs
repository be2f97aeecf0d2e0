/*
 * Binds the shared document form to Invoice documents. It rejects other types, creates new
 * invoices in the user session, and maps the counterparty field onto the invoice's Supplier under
 * a supplier caption. It also prints through the reports provider.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Приходная накладная: поставщик, склад, товар с ценами.
	/// </summary>
	internal class InvoiceForm : SimpleDocumentForm
	{
		/// <summary>
		/// Throws ArgumentException for any non-Invoice document, so the casts below can assume the
		/// type.
		/// </summary>
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is Invoice))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return Invoice.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Поставщик:"; }
		}

		protected override Company DocCompany
		{
			get { return ((Invoice)document).Supplier; }
			// Counterparty edits from the base form land in the invoice's Supplier.
			set { ((Invoice)document).Supplier = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintInvoice(this, (Invoice)document);
		}

		/// <summary>
		/// Builds a new Invoice from a delivery order and opens it as a new, unsaved document
		/// locked by this form.
		/// </summary>
		public void CreateDocument(DeliveryOrder deliveryOrder)
		{
			CreateDocumentFrom(Invoice.Create(Program.UserSession, deliveryOrder));
		}
	}
}
