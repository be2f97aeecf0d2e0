/*
 * Transfer of a positive sum from one account to another, with MoveDocumentBase doing the
 * validation; this class only sets the MoveDocument type and its display name.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class MoveDocument : MoveDocumentBase
	{
		#region Constructor/Destructor

		public MoveDocument(AccountDocSource docSource, Guid docID, Guid accountIDFrom, Guid accountIDTo, decimal docSum) :
			base(AccountDocType.MoveDocument, docSource, docID, accountIDFrom, accountIDTo, docSum)
		{ }

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.MoveDocumentName; }
        }
		#endregion
	}
}
