/*
 * Document form for a cash outgoing order: it accepts only CashOutOrder, binds the company field
 * to the order's Company and prints through ReportsProvider. It can also create a new order from a
 * CashInOrder or an Invoice. Each of those overloads builds the order with CashOutOrder.Create for
 * the current session and passes it to CreateDocumentFrom.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Расходный кассовый ордер.
	/// </summary>
	internal class CashOutOrderForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is CashOutOrder))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return CashOutOrder.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Контрагент:"; }
		}

		protected override Company DocCompany
		{
			get { return ((CashOutOrder)document).Company; }
			set { ((CashOutOrder)document).Company = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintCashOutOrder(this, (CashOutOrder)document);
		}

		public void CreateDocument(CashInOrder cashInOrder)
		{
			CreateDocumentFrom(CashOutOrder.Create(Program.UserSession, cashInOrder));
		}

		public void CreateDocument(Invoice invoice)
		{
			CreateDocumentFrom(CashOutOrder.Create(Program.UserSession, invoice));
		}
	}
}
