/*
 * Document form for a write-off certificate: it accepts only DiscardingCertificate, creates new
 * ones for the current session and prints through ReportsProvider. Unlike the other simple forms,
 * it overrides neither the company caption nor the company property.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Акт списания.
	/// </summary>
	internal class DiscardingCertificateForm : SimpleDocumentForm
	{
		protected override void CheckDocumentType(Document document)
		{
			if (!(document is DiscardingCertificate))
				throw new ArgumentException("Invalid document type");
		}

		protected override Document CreateNewDocument()
		{
			return DiscardingCertificate.Create(Program.UserSession);
		}

		protected override bool CanPrintDocument
		{
			get { return true; }
		}

		protected override void PrintDocument()
		{
			ReportsProvider.PrintDiscardingCertificate(this, (DiscardingCertificate)document);
		}
	}
}
