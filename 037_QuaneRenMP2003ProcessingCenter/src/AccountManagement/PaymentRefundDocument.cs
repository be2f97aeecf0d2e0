/*
 * Refund of an earlier payment: it references that payment's document ID and carries a positive
 * sum, and a sum of zero or less throws ProcessingException at construction. The area ID must be
 * set in the parameter table before it is read, while the system ID is optional and reads as null
 * when missing.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class PaymentRefundDocument : AccountDocument
	{
		#region Constants

		public static readonly string KeySAreaID = "KeySAreaID";
		public static readonly string KeySystemID = "KeySystemID";

		#endregion

		#region Fields

		/// <summary>
		/// The referenced payment ID is not checked here, so Guid.Empty is accepted.
		/// </summary>
		private Guid paymentDocID = Guid.Empty;
		private decimal docSum = 0;

		#endregion

		#region Constructor/Destructor

		public PaymentRefundDocument(AccountDocSource docSource, Guid docID, Guid paymentDocID, decimal docSum) :
			base(AccountDocType.PaymentRefundDocument, docSource, docID)
		{
			if (docSum <= 0)
                throw new ProcessingException(CultureStrings.DocSumIsZeroOrSub);

			this.paymentDocID = paymentDocID;
			this.docSum = docSum;
		}

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.PaymentRefundDocumentName; }
        }

		public Guid PaymentDocID
		{
			get
			{
				return paymentDocID;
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
                // An unset area ID throws ProcessingException with the key in its message.
                this.CheckParameter(PaymentRefundDocument.KeySAreaID);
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
