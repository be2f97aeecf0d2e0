/*
 * Base for serializable account documents: each one carries a type, a source and an ID fixed at
 * construction, plus a Hashtable of named parameters that subclasses fill through property
 * setters. Getters for required parameters call CheckParameter first, so reading one before it is
 * set throws ProcessingException instead of returning a default.
 */
using System;

using System.Collections;
namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	[Serializable]
	public abstract class AccountDocument
	{
		#region Fields

		private AccountDocType docType = 0;
		private AccountDocSource docSource = 0;
		private Guid docID = Guid.Empty;

		/// <summary>
		/// Holds optional per-document values. The getter returns this same instance, so callers
		/// can change its contents directly.
		/// </summary>
		private Hashtable docParameters = new Hashtable();

		#endregion

		#region Constructor/Destructor

		public AccountDocument(AccountDocType docType, AccountDocSource docSource, Guid docID)
		{
			this.docType = docType;
			this.docSource = docSource;
			this.docID = docID;
		}

		#endregion

		#region Properties

		public AccountDocType AccountDocType
		{
			get
			{
				return docType;
			}
		}

		public AccountDocSource AccountDocSource
		{
			get
			{
				return docSource;
			}
		}

		public Guid DocID
		{
			get
			{
				return docID;
			}
		}

		public Hashtable DocParameters
		{
			get
			{
				return docParameters;
			}
		}

		public abstract string AccountDocName
		{
			get;
		}

		#endregion

		#region Methods

		public virtual bool Validate()
		{
			try
			{
				return true;
			}
			catch (ProcessingException)
			{
				return false;
			}
		}

		public virtual void Check()
		{
		}

        /// <summary>
        /// Throws ProcessingException, with the key in its message, when the key is absent. A key
        /// that is present with a null value passes.
        /// </summary>
        protected virtual void CheckParameter(string key)
        {
            if (!this.docParameters.ContainsKey(key))
                throw new ProcessingException(String.Format(CultureStrings.AccountDocParamIsMissing, key));
        }

		#endregion

	}
}
