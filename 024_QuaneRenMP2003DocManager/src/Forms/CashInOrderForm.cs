/*
 * Document form for a cash receipt order: it accepts only CashInOrder, binds the company field to
 * the order's Company and prints through ReportsProvider. It can also create a new order from a
 * BillToPay, an Expenditure or a CashOutOrder. Each of those overloads builds the order with
 * CashInOrder.Create for the current session and hands it to CreateDocumentFrom.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Приходный кассовый ордер.
	/// </summary>
	internal class CashInOrderForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is CashInOrder))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return CashInOrder.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Контрагент:"; }
		}

		protected override Company DocCompany
		{
			get { return ((CashInOrder)document).Company; }
			set { ((CashInOrder)document).Company = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintCashInOrder(this, (CashInOrder)document);
		}

		public void CreateDocument(BillToPay billToPay)
		{
			CreateDocumentFrom(CashInOrder.Create(Program.UserSession, billToPay));
		}

		public void CreateDocument(Expenditure expenditure)
		{
			CreateDocumentFrom(CashInOrder.Create(Program.UserSession, expenditure));
		}

		public void CreateDocument(CashOutOrder cashOutOrder)
		{
			CreateDocumentFrom(CashInOrder.Create(Program.UserSession, cashOutOrder));
		}
	}
}
