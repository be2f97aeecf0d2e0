using System;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Документ формы, созданный или сохранённый (события FormManager).
	/// </summary>
	internal class DocumentEventArgs : EventArgs
	{
		private Document document;

		public DocumentEventArgs(Document document)
		{
			this.document = document;
		}

		public Document Document
		{
			get { return document; }
		}
	}
}
