/*
 * Binds the shared document form to Relocation documents between warehouses. It rejects other
 * types, creates relocations in the user session, and prints through the reports provider. There
 * is no counterparty field.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Перемещение между складами (и его приём).
	/// </summary>
	internal class RelocationForm : SimpleDocumentForm
	{
		/// <summary>
		/// Throws ArgumentException for any non-Relocation document; the cast in PrintDocument
		/// relies on this.
		/// </summary>
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is Relocation))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return Relocation.Create(Program.UserSession);
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintRelocation(this, (Relocation)document);
		}

		/// <summary>
		/// Builds a new Relocation from an invoice and opens it as a new, unsaved document locked
		/// by this form.
		/// </summary>
		public void CreateDocument(Invoice invoice)
		{
			CreateDocumentFrom(Relocation.Create(Program.UserSession, invoice));
		}
	}
}
