/*
 * Refund made against a payment scheme, currency and card code rather than against one payment
 * document. It has the same fields as the payment document, but its constructor demands a strictly
 * positive sum, and it has no PIN. The area ID is required when read; the system ID is optional
 * and returns null when unset.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class SchemeRefundDocument : AccountDocument
	{
		#region Constants

		public static readonly string KeySAreaID = "KeySAreaID";
		public static readonly string KeySystemID = "KeySystemID";
		public static readonly string KeyDCardCode = "DCardCode";

		#endregion

		#region Fields

		private string dcardCode = null;
		private int paymentSchemeID = 0;
		private int currencyID = 0;
		private decimal docSum = 0;

		#endregion

		#region Constructor/Destructor

		public SchemeRefundDocument(AccountDocSource docSource, Guid docID, int paymentSchemeID, int currencyID, string dcardCode, decimal docSum) :
			base(AccountDocType.SchemeRefundDocument, docSource, docID)
		{
			// A sum of 0 or -5 fails here, whereas the payment document accepts -5 and rejects
			// only 0.
			if (docSum <= 0)
                throw new ProcessingException(CultureStrings.DocSumIsZeroOrSub);

			this.dcardCode = dcardCode;
			this.paymentSchemeID = paymentSchemeID;
			this.currencyID = currencyID;
			this.docSum = docSum;
		}

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.SchemeRefundDocumentName; }
        }

		public string DCardCode
		{
			get
			{
				return dcardCode;
			}
		}

		public int PaymentSchemeID
		{
			get
			{
				return paymentSchemeID;
			}
		}

		public int CurrencyID
		{
			get
			{
				return currencyID;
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
				// Same rule for required keys as in the other documents: an unset area ID throws
				// ProcessingException rather than returning 0.
				CheckParameter(SchemeRefundDocument.KeySAreaID);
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
