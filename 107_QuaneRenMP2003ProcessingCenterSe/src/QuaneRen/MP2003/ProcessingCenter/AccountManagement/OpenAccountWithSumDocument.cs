/*
 * Pairs an open-account action with an add-sum document, so both travel as one account document of
 * the OpenAccountWithSum type. The source and document ID are taken from the add document, and
 * both parts are required.
 */
namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	using System;
	using QuaneRen.MP2003.ProcessingCenter.Service;

	internal sealed class OpenAccountWithSumDocument : AccountDocument
	{
		private OpenAccountAction openAccountAction;

		private AddDocument addDocument;

		public OpenAccountWithSumDocument(OpenAccountAction openAccountAction,
			AddDocument addDocument) : base(AccountDocType.OpenAccountWithSum,
			addDocument.AccountDocSource, addDocument.DocID)
		{
			if (openAccountAction == null)
				throw new ArgumentNullException("openAccountAction is null");

			if (addDocument == null)
				throw new ArgumentNullException("addDocument is null");

			this.openAccountAction = openAccountAction;
			this.addDocument = addDocument;
		}

		public OpenAccountAction OpenAccountAction
		{
			get { return openAccountAction; }
		}

		public AddDocument AddDocument
		{
			get { return addDocument; }
		}

		/// <summary>
		/// The display name comes from the culture strings, not from either part.
		/// </summary>
		public override string AccountDocName
		{
			get { return CultureStrings.OpenAccountAndAddDocName; }
		}
	}
}
