using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Задание по возврату (позиции, которые исполнитель отсчитывает).
	/// </summary>
	internal class ExpenditureRefundTaskForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is TaskDocument && document.DocType == DocumentType.ExpenditureRefund2Do))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return null;
		}

		/// <summary>Задание создаётся из документа (Task.Create), не из формы.</summary>
		public override void CreateDocument()
		{
			throw new NotSupportedException();
		}
	}
}
