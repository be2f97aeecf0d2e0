/*
 * Document that adds a sum to one account, built on SimpleActionDocument with the AddDocument
 * type; it differs from the refund document only in type and display name.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public class AddDocument : SimpleActionDocument
	{
		#region Constructor/Destructor

		public AddDocument(AccountDocSource docSource, Guid docID, Guid accountID, decimal docSum) :
			base(AccountDocType.AddDocument, docSource, docID, accountID, docSum)
		{ }

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.AddDocumentName; }
        }

		#endregion
	}
}
