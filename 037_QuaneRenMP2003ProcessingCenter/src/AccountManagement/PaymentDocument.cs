/*
 * Payment made under a payment scheme in a given currency, with a card code that is stored as
 * passed. Unlike the refund and move documents, its constructor rejects only a zero sum, so a
 * negative sum passes. The area ID is required from the parameter table, while the system ID and
 * the PIN are optional and read as null and as an empty string when absent.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public sealed class PaymentDocument : AccountDocument
	{
		#region Constants

		public static readonly string KeySAreaID = "KeySAreaID";
		public static readonly string KeySystemID = "KeySystemID";
		public static readonly string KeyDCardCode = "DCardCode";
		public static readonly string KeyPin = "PIN";

		#endregion

		#region Fields

		/// <summary>
		/// No check is made on the card code; null is accepted as it is.
		/// </summary>
		private string dcardCode = null;
		private int paymentSchemeID = 0;
		private int currencyID = 0;
		private decimal docSum = 0;

		#endregion

		#region Constructor/Destructor

        public PaymentDocument(AccountDocSource docSource, Guid docID, int paymentSchemeID, int currencyID, string dcardCode, decimal docSum) :
			base(AccountDocType.PaymentDocument, docSource, docID)
		{
            if (docSum == 0)
                throw new ProcessingException(CultureStrings.PaymentDocSumIsZero);

			this.paymentSchemeID = paymentSchemeID;
			this.currencyID = currencyID;
			this.dcardCode = dcardCode;
			this.docSum = docSum;
		}

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.PaymentDocumentName; }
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
                this.CheckParameter(PaymentDocument.KeySAreaID);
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
				// As in the move documents, a key stored with a null value reads back as 0, not
				// null.
				if (!DocParameters.ContainsKey(KeySystemID)) 
					return null;
				return Convert.ToInt32(DocParameters[KeySystemID]);
			}
			set
			{
				DocParameters[KeySystemID] = value;
			}
		}

		public string DCardCode
		{
			get
			{
				return dcardCode;
			}
		}

		public string PinCode
		{
			get
			{
				// A missing key gives an empty string. A stored null also becomes an empty string,
				// because Convert.ToString maps a null object to String.Empty.
				if (!DocParameters.ContainsKey(KeyPin)) 
					return string.Empty;
				return Convert.ToString(DocParameters[KeyPin]);
			}
			set
			{
				DocParameters[KeyPin] = value;
			}
		}

		#endregion
	}
}
