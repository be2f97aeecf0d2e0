/*
 * An add document that also carries the account row it applies to. The account GUID passed to the
 * base constructor is rebuilt from the row's two 64-bit ID columns.
 */
namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	using System.Data;
	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;

	[System.Serializable()]
	internal sealed class AddAccountDocument : AddDocument, IAccountDataSupport
	{
		private DataRow accountRow;

		public AddAccountDocument(AccountDocSource docSource, System.Guid docID,
			DataRow accountRow, decimal docSum) : base(docSource, docID, 
			ToGuid(accountRow), docSum)
		{
			this.accountRow = accountRow;
		}

		public DataRow AccountRow
		{
			get { return accountRow; }
		}

		/// <summary>
		/// Static because it runs inside the base-constructor call, before the field is set.
		/// </summary>
		private static System.Guid ToGuid(DataRow accountRow)
		{
			long ulpart = System.Convert.ToInt64(accountRow[SyncConst.Account.AccountID1]);
			long ldpart = System.Convert.ToInt64(accountRow[SyncConst.Account.AccountID2]);
			return GuidHelper.ToGuid(ulpart, ldpart);
		}
	}
}
