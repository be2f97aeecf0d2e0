/*
 * Common base for documents that take a sum from one account and put it into another. The
 * constructor rejects equal source and target accounts, and any sum of zero or less, so each
 * instance holds two distinct account IDs and a positive sum. The area ID must be set before it is
 * read, while the system ID is optional and reads as null when its key is absent.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public abstract class MoveDocumentBase : AccountDocument
	{
		#region Constants

		public static readonly string KeySAreaID = "KeySAreaID";
		public static readonly string KeySystemID = "KeySystemID";

		#endregion

		#region Fields

		private Guid accountIDFrom = Guid.Empty;
		private Guid accountIDTo = Guid.Empty;
		private decimal docSum = 0;

		#endregion

		#region Constructor/Destructor

		public MoveDocumentBase(AccountDocType docType, AccountDocSource docSource, Guid docID, Guid accountIDFrom, Guid accountIDTo, decimal docSum) :
			base(docType, docSource, docID)
		{
			// Two Guid.Empty IDs count as equal and are rejected here as well.
			if (accountIDFrom == accountIDTo) 
				throw new ProcessingException(CultureStrings.MoveAccountsSame);
            if (docSum <= 0)
                throw new ProcessingException(CultureStrings.DocSumIsZeroOrSub);

			this.accountIDFrom = accountIDFrom;
			this.accountIDTo = accountIDTo;
			this.docSum = docSum;
		}

		#endregion

		#region Properties

		public Guid AccountIDFrom
		{
			get
			{
				return accountIDFrom;
			}
		}

		public Guid AccountIDTo
		{
			get
			{
				return accountIDTo;
			}
		}

		public decimal DocSum
		{
			get
			{
				return docSum;
			}
		}

		public int SAreaID
		{
			get
			{
                this.CheckParameter(MoveDocumentBase.KeySAreaID);
				return Convert.ToInt32(DocParameters[KeySAreaID]);
			}
			set
			{
				DocParameters[KeySAreaID] = value;
			}
		}

		public int? SystemID
		{
			get
			{
				// Setting null still stores the key, with a null value, so ContainsKey is true and
				// Convert.ToInt32(null) returns 0 rather than null.
				if (!DocParameters.ContainsKey(KeySystemID)) 
					return null;
				return Convert.ToInt32(DocParameters[KeySystemID]);
			}
			set
			{
				DocParameters[KeySystemID] = value;
			}
		}

		#endregion
	}
}
