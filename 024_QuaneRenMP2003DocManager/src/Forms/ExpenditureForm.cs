/*
 * Binds the shared document form to Expenditure documents. It rejects any other document type,
 * creates new expenditures in the user session, and maps the counterparty field onto the
 * document's Company under a recipient caption. It also prints through the reports provider.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Расходная накладная: получатель, склад, товар.
	/// </summary>
	internal class ExpenditureForm : SimpleDocumentForm
	{
		/// <summary>
		/// Throws ArgumentException for any non-Expenditure document, so the casts in this class
		/// can assume the type.
		/// </summary>
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is Expenditure))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return Expenditure.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Получатель:"; }
		}

		protected override Company DocCompany
		{
			get { return ((Expenditure)document).Company; }
			// Counterparty edits from the base form land in the expenditure's Company.
			set { ((Expenditure)document).Company = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintExpenditure(this, (Expenditure)document);
		}

		/// <summary>
		/// Builds a new Expenditure from the given bill and opens it as a new, unsaved document
		/// locked by this form.
		/// </summary>
		public void CreateDocument(Bill bill)
		{
			CreateDocumentFrom(Expenditure.Create(Program.UserSession, bill));
		}
	}
}
