/*
 * Defines an abstract account document holding a target account and a strictly positive sum, with
 * optional zone and system identifiers kept in the inherited DocParameters dictionary, and a
 * concrete document that fixes its type to SubDocument.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	#region Документ

	[Serializable]
	public abstract class SimpleActionDocument : AccountDocument
	{
		/// <summary>
		/// Ключ для параметров документа, характеризующего зону СУ
		/// </summary>
		public static readonly string KeySAreaID = "KeySAreaID";

		/// <summary>
		/// Ключ для параметров документа, характеризующего СУ
		/// </summary>
		public static readonly string KeySystemID = "KeySystemID";

		private Guid accountID;
		public Guid AccountID
		{
			get { return accountID; }
			set { accountID = value; }
		}

		private decimal docSum;
		public decimal DocSum
		{
			get { return docSum; }
			set
			{
				// Zero is rejected as well as negatives; the constructor repeats this check
				// because it writes the field directly, bypassing the setter.
				if (value <= 0m) throw new ProcessingException(CultureStrings.DocSumIsZeroOrSub);
				docSum = value;
			}
		}

		public int? SAreaID
		{
			get
			{
				// A missing key reads as null; setting null keeps the key, which also reads as
				// null.
				if (!DocParameters.ContainsKey(KeySAreaID) || DocParameters[KeySAreaID] == null) return null;
				// Convert.ToInt32 also converts other stored types, such as long or numeric text,
				// but throws on out-of-range or unparsable values.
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
				if (!DocParameters.ContainsKey(KeySystemID) || DocParameters[KeySystemID] == null) return null;
				return Convert.ToInt32(DocParameters[KeySystemID]);
			}
			set
			{
				DocParameters[KeySystemID] = value;
			}
		}

		public SimpleActionDocument(AccountDocType docType, AccountDocSource docSource, Guid docID, Guid accountID, decimal docSum)
			: base(docType, docSource, docID)
		{
			if (docSum <= 0m) throw new ProcessingException(CultureStrings.DocSumIsZeroOrSub);

			this.accountID = accountID;
			this.docSum = docSum;
		}
	}


	#endregion

	#region Документы

	[Serializable]
	public class SubDocument : SimpleActionDocument
	{
		/// <summary>
		/// The type is fixed here; the positive-sum check runs in the base constructor.
		/// </summary>
		public SubDocument(AccountDocSource docSource, Guid docID, Guid accountID, decimal docSum) : base(AccountDocType.SubDocument, docSource, docID, accountID, docSum) {}

		public override string AccountDocName
		{
			get { return CultureStrings.SubDocumentName; }
		}
	}

	#endregion
}
