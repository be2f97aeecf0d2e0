/*
 * Document that names another document, by ID, to be cancelled; it carries no sum and no accounts.
 * Its SAreaID and SystemID live in the shared parameter table, and both are required: reading
 * either one before it is set throws ProcessingException.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public class CancelDocument : AccountDocument
	{
		#region Constants

		public static readonly string KeySAreaID = "KeySAreaID";
		public static readonly string KeySystemID = "KeySystemID";

		#endregion

		#region Fields

		private Guid docIDToCancel = Guid.Empty;

		#endregion

		#region Constructor/Destructor

		public CancelDocument(AccountDocSource docSource, Guid docID, Guid docIDToCancel) :
			base(AccountDocType.CancelDocument, docSource, docID)
		{
			this.docIDToCancel = docIDToCancel;
		}

		#endregion

		#region Properties

        public override string AccountDocName
        {
            get { return CultureStrings.CancelDocumentName; }
        }

		public Guid DocIDToCancel
		{
			get
			{
				return docIDToCancel;
			}
		}

		public int SAreaID
		{
			get
			{
                // The setter stores a boxed int, but Convert.ToInt32 also accepts other numeric
                // values placed directly in the public parameter table.
                this.CheckParameter(CancelDocument.KeySAreaID);					
				return Convert.ToInt32(DocParameters[KeySAreaID]);
			}
			set
			{
				DocParameters[KeySAreaID] = value;
			}
		}

		public int SystemID
		{
			get
			{
                this.CheckParameter(CancelDocument.KeySystemID);					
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
