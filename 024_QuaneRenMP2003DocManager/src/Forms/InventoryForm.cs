/*
 * Binds the shared document form to Inventory documents. It rejects other types, creates new
 * inventories in the user session, and prints through the reports provider. CompanyCaption stays
 * null, so the counterparty field is hidden.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Инвентаризация (и акт списания по ней).
	/// </summary>
	internal class InventoryForm : SimpleDocumentForm
	{
		/// <summary>
		/// Throws ArgumentException for any non-Inventory document; the cast in PrintDocument
		/// relies on this.
		/// </summary>
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is Inventory))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return Inventory.Create(Program.UserSession);
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintInventory(this, (Inventory)document);
		}
	}
}
