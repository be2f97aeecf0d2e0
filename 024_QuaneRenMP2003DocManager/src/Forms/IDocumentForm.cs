using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Implements service methods required by main application form to validate request on document form closing.
	/// </summary>
	internal interface IDocumentForm
	{
		bool DocumentCreated{get;}
		Document Document{get;}
		/// <summary>
		/// Returns whether the form agrees to close when the main form asks it to exit.
		/// </summary>
		bool SetExitEvent();
	}
}
