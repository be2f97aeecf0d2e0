using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Налоговая накладная.
	/// </summary>
	internal class TaxBillForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is TaxBill))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return TaxBill.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Получатель:"; }
		}

		protected override Company DocCompany
		{
			get { return ((TaxBill)document).Company; }
			set { ((TaxBill)document).Company = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintTaxBill(this, (TaxBill)document);
		}

		public void CreateDocument(Expenditure expenditure)
		{
			CreateDocumentFrom(TaxBill.Create(Program.UserSession, expenditure));
		}

		public void CreateDocument(BillPaid billPaid)
		{
			CreateDocumentFrom(TaxBill.Create(Program.UserSession, billPaid));
		}
	}
}
