/*
 * Refund document for one account: it passes the account, sum, source and ID to
 * SimpleActionDocument under the AccountRefundDocument type and supplies a localized display name.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class AccountRefundDocument : SimpleActionDocument
	{
		#region Constructor/Destructor

		public AccountRefundDocument(AccountDocSource docSource, Guid docID, Guid accountID, decimal docSum) :
			base(AccountDocType.AccountRefundDocument, docSource, docID, accountID, docSum)
		{ }

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.AccountRefundDocumentName; }
        }

		#endregion
	}
}
