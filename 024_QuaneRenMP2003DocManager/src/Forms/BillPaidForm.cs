/*
 * Document form for a paid bill: it rejects any other document type and creates new BillPaid
 * documents for the current session. It binds the company field to the bill's Company under a
 * counterparty caption and prints through ReportsProvider.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Оплаченный счёт.
	/// </summary>
	internal class BillPaidForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is BillPaid))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return BillPaid.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Контрагент:"; }
		}

		protected override Company DocCompany
		{
			get { return ((BillPaid)document).Company; }
			set { ((BillPaid)document).Company = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintBillPaid(this, (BillPaid)document);
		}
	}
}
