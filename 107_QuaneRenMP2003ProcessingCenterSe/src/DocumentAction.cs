/*
 * Base for document-processing actions; it only stores the checked-document flag given at
 * construction for subclasses to read.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal abstract class DocumentAction : AccountAction
	{
		private bool checkedDocument;

		public DocumentAction(bool checkedDocument, bool isRootServer) :
			base(isRootServer)
		{
			this.checkedDocument = checkedDocument;
		}

		protected bool CheckedDocument
		{
			get { return checkedDocument; }
		}
	}
}
