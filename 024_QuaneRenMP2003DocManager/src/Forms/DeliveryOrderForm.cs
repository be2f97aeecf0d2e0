/*
 * Document form for an order to a supplier: it accepts only DeliveryOrder and creates new ones for
 * the current session. It captions the company field as the supplier and binds it to the order's
 * Supplier property, not a Company property. It prints through ReportsProvider.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Заказ поставщику (и заказ услуг).
	/// </summary>
	internal class DeliveryOrderForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is DeliveryOrder))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return DeliveryOrder.Create(Program.UserSession);
		}

		protected override string CompanyCaption
		{
			get { return "Поставщик:"; }
		}

		protected override Company DocCompany
		{
			get { return ((DeliveryOrder)document).Supplier; }
			set { ((DeliveryOrder)document).Supplier = value; }
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintDeliveryOrder(this, (DeliveryOrder)document);
		}
	}
}
