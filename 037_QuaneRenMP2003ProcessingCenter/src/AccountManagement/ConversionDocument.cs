/*
 * Conversion between two accounts. It relies on MoveDocumentBase to check that the accounts differ
 * and that the sum is positive, and only fixes the ConversionDocument type and its localized name.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class ConversionDocument : MoveDocumentBase
	{
        #region Constructor/Destructor

        public ConversionDocument(AccountDocSource docSource, Guid docID, Guid accountIDFrom, Guid accountIDTo, decimal docSum) :
            base(AccountDocType.ConversionDocument, docSource, docID, accountIDFrom, accountIDTo, docSum)
        { }

        #endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.ConversionDocumentName; }
        }

		#endregion
	}
}
