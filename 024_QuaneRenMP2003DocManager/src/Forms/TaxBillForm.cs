/*
 * Tax-bill form: fills in the SimpleDocumentForm hooks for a TaxBill, labels the company field as
 * the recipient and prints through ReportsProvider. The public CreateDocument overloads build a
 * TaxBill from an expenditure, a paid bill or refund receipts and pass it to CreateDocumentFrom.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;
using QuaneRen.MP2003.Globals.OnlineServices;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Налоговая накладная.
	/// </summary>
	internal class TaxBillForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			// The casts to TaxBill in DocCompany and PrintDocument depend on this check.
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

		/// <summary>
		/// Налоговая накладная на возврат товара по неработающему товару: позиции продажи найденных чеков
		/// (упаковка, количество, цена и скидка строки чека); упаковки, которой нет в справочнике, пропускаются.
		/// </summary>
		public void CreateDocument(RefundServiceDataSet receiptDataSet)
		{
			TaxBill document = TaxBill.Create(Program.UserSession);
			// Positions from all receipt headers go into one tax bill, one document item per
			// position.
			foreach (RefundServiceDataSet.ReceiptHeaderRow header in receiptDataSet.ReceiptHeader)
			{
				foreach (RefundServiceDataSet.ReceiptPositionRow row in header.GetReceiptPositionRows())
				{
					Pack pack = Pack.FindByID(row.PackId, Program.UserSession);
					// A position whose pack ID is not found is left out without notice, so the
					// bill can hold fewer lines than the receipts.
					if (pack == null)
						continue;
					GoodItem item = document.CreateDocumentItem(pack);
					// The raw quantity type and mask columns are cast straight to the Quantity
					// enums.
					item.PackQuantity = new Quantity(row.Quantity, (Quantity.QuantityTypes)row.QuantityType,
						(Quantity.PartialTypes)row.QuantMask);
					// The receipt price is stored as the VAT-inclusive price, and the line
					// discount as a money amount.
					item.PriceVAT = new Money(row.Price);
					item.Discount = new Money(row.Discount);
				}
			}
			CreateDocumentFrom(document);
		}
	}
}
