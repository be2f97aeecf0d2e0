/*
 * Picker for the type of a new document: it offers the fixed list of DocumentType values below, in
 * that order, and on OK keeps the chosen value in DocType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Выбор вида создаваемого документа.
	/// </summary>
	internal class DocTypesForm : PickerForm
	{
		private static readonly DocumentType[] types = {
			DocumentType.Invoice, DocumentType.Inventory, DocumentType.DiscardingCertificate, DocumentType.DeliveryOrder,
			DocumentType.BillToPay, DocumentType.BillPaid, DocumentType.Expenditure, DocumentType.ExpenditureRefund,
			DocumentType.TaxBill, DocumentType.CashInOrder, DocumentType.CashOutOrder, DocumentType.Relocation };

		private DocumentType docType;

		public DocumentType DocType
		{
			get { return docType; }
		}

		public DialogResult Execute()
		{
			// The values are copied one by one into an object array because ShowItems takes
			// object[]. An array of an enum type cannot be passed as object[], since array
			// covariance does not apply to value types.
			object[] items = new object[types.Length];
			for (int i = 0; i < types.Length; i++)
				items[i] = types[i];
			DialogResult result = ShowItems("Вид документа", items, null, true, false);
			if (result == DialogResult.OK)
				docType = (DocumentType)SelectedItem;
			return result;
		}
	}
}
